/*
 * Shows keyboard and stylus input on screen. The input handlers only store state in fields. Each
 * frame, ProcessNextFrame clears the back buffer and redraws everything from those fields, so new
 * input appears on the next frame. Key presses and releases set and clear four arrow-key flags.
 * Left-button stylus events store the last point and a text description of the button.
 */
namespace Fenbelia
{
	using System.Drawing;
	using System.Windows.Forms;
	using GapiDrawNet;

	public class StylusApplication : GapiApplication
	{
		/// <summary>
		/// (-1,-1) means no stylus point yet, so the crosshair stays hidden until the first
		/// left-button stylus event.
		/// </summary>
		Point mousePoint = new Point(-1,-1);
		Point clickPoint = new Point(-1,-1);
		Point dblClickPoint = new Point(-1,-1);
		bool keyUpPressed=false;
		bool keyDownPressed=false;
		bool keyLeftPressed=false;
		bool keyRightPressed=false;
		string mouseButtons = "";

		public StylusApplication()
		{
		}

		static void Main()
		{
			StylusApplication app = new StylusApplication();
			app.Title = "Test Stylus and Keys";
			app.Run();
		}

		protected override void ProcessNextFrame(bool frameOverflow)
		{
			// The buffer is cleared every frame, so lines and text from earlier frames do not
			// remain.
			BackBuffer.FillRect(0,FillRectOptions.Clear);

			int cx = gapiDisplay.Width / 2;
			int cy = gapiDisplay.Height / 2;

			// The text lines are 12 pixels apart, starting at the screen centre and centred
			// horizontally at cx.
			BackBuffer.DrawText(cx, cy, "[1] to rotate, [2] to exit", 
				gapiDisplay.GetSystemFontPtr(), DrawTextOptions.CenterTop);

			BackBuffer.DrawText(cx, cy+12, "Click Mouse", 
				gapiDisplay.GetSystemFontPtr(), DrawTextOptions.CenterTop);

			// Lists the held arrow keys with a trailing space each, so holding Up and Left draws
			// "Keys [UP LEFT ]".
			string keys="";
			if (keyUpPressed)
				keys+="UP ";
			if (keyDownPressed)
				keys+="DOWN ";
			if (keyLeftPressed)
				keys+="LEFT ";
			if (keyRightPressed)
				keys+="RIGHT ";

			BackBuffer.DrawText(cx, cy+24, "Keys ["+keys+"]", 
				gapiDisplay.GetSystemFontPtr(), DrawTextOptions.CenterTop);
			// Draws a full-width and full-height crosshair through the last stylus point.
			if (mousePoint.X >= 0 && mousePoint.Y >=0)
			{
				BackBuffer.DrawLine(mousePoint.X, 0,
					mousePoint.X, BackBuffer.Height-1, 0xff);
				BackBuffer.DrawLine(0, mousePoint.Y,
					BackBuffer.Width-1, mousePoint.Y, 0xff);
			}
			if (mouseButtons != "")
			{
				BackBuffer.DrawText(cx, cy+36, mouseButtons, 
					gapiDisplay.GetSystemFontPtr(), DrawTextOptions.CenterTop);
			}

			if (dblClickPoint.X > 0)
			{
				BackBuffer.SetPixel(dblClickPoint.X, dblClickPoint.Y, 
					0xffffff);
			}
		}
		/// <summary>
		/// Changes keyPressed only when code matches lookingFor and otherwise leaves it alone, so
		/// one call per key lets a single event update just its own flag.
		/// </summary>
		private void CheckKeyCode(ref bool keyPressed, Keys code, int lookingFor, bool keyDown)
		{
			if ((int)code == lookingFor)
			{
				keyPressed = keyDown;
			}
		}
		protected override void KeyDown(KeyEventArgs e)
		{
			CheckKeyCode(ref this.keyUpPressed, e.KeyCode, KeyList.vkUp, true);
			CheckKeyCode(ref this.keyDownPressed, e.KeyCode, KeyList.vkDown, true);
			CheckKeyCode(ref this.keyLeftPressed, e.KeyCode, KeyList.vkLeft, true);
			CheckKeyCode(ref this.keyRightPressed, e.KeyCode, KeyList.vkRight, true);
		}

		protected override void KeyUp(KeyEventArgs e)
		{
			// Releasing KeyList.vkA or vkB runs its action and skips the arrow-flag updates.
			if ((int)e.KeyCode == KeyList.vkA)
				RotateDisplay();
			else if ((int)e.KeyCode == KeyList.vkB)
				Shutdown();
			else
			{
				CheckKeyCode(ref this.keyUpPressed, e.KeyCode, KeyList.vkUp, false);
				CheckKeyCode(ref this.keyDownPressed, e.KeyCode, KeyList.vkDown, false);
				CheckKeyCode(ref this.keyLeftPressed, e.KeyCode, KeyList.vkLeft, false);
				CheckKeyCode(ref this.keyRightPressed, e.KeyCode, KeyList.vkRight, false);
			}
		}

		protected override void StylusDown(Point p, MouseEventArgs e)
		{
			if (GapiUtility.IsLeftButton(e.Button))
			{
				mousePoint = p;
				// With the left button this builds, for example, "Left = 1048576 / 1048576": the
				// button name, its value, and the value of MouseButtons.Left.
				mouseButtons = e.Button.ToString() + " = " + ((int)e.Button).ToString() + 
					" / " + ((int)MouseButtons.Left).ToString();
			}
		}
		protected override void StylusUp(Point p, MouseEventArgs e)
		{
			if (GapiUtility.IsLeftButton(e.Button))
			{
				mousePoint = p;
				mouseButtons = e.Button.ToString() + " = " + ((int)e.Button).ToString() + 
					" / " + ((int)MouseButtons.Left).ToString();
			}
		}
		protected override void StylusMove(Point p, MouseEventArgs e)
		{
			if (GapiUtility.IsLeftButton(e.Button))
			{
				mousePoint = p;
				mouseButtons = e.Button.ToString() + " = " + ((int)e.Button).ToString() + 
					" / " + ((int)MouseButtons.Left).ToString();
			}
		}
	}
}
