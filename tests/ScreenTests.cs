/*
 * Tests TForm by subclassing it, so each test calls its protected members directly: text cells,
 * number drawing, stick counters, the frame timer, cell sizing, memset and cell painting. Each
 * instance runs the load step in its constructor, and onTick only counts frames.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Xunit;

// TForm's cell size and its sound device are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TForm.Tests
{
	public class ScreenTests : TForm
	{
		int mTicks;

		public ScreenTests()
		{
			// Nothing here shows the form, so OnLoad is called directly to run its load-time
			// setup.
			OnLoad(EventArgs.Empty);
		}

		protected override void onTick()
		{
			++mTicks;
		}

		string Cells(int tx, int ty, int len)
		{
			// Cells are one byte each in row-major order, so cell (tx, ty) is at ty * WIDTH + tx.
			return Encoding.ASCII.GetString(mVTVRAM, ty * WIDTH + tx, len);
		}

		[Fact]
		public unsafe void TextGoesIntoTheCells()
		{
			STR_drawString("ABCD", 4, 30, 0);
			Assert.Equal("AB", Cells(30, 0, 2));
			// After filling columns 30 and 31, the string is expected to continue at the start of
			// row 1.
			Assert.Equal("CD", Cells(0, 1, 2));
			STR_drawString("é", 1, 0, 2);
			// Encoding.ASCII reads any byte above 0x7F as '?', so any non-ASCII byte in the cell
			// passes.
			Assert.Equal("?", Cells(0, 2, 1));
			STR_drawChar('x', 3, 2);
			Assert.Equal("x", Cells(3, 2, 1));
			Assert.Equal(3, STR_strlen("abc"));
			fixed (byte* p = Encoding.ASCII.GetBytes("abc\0d"))
			{
				Assert.Equal(3, STR_strlen((sbyte*)p));
			}
			STR_cls();
			Assert.All(mVTVRAM, c => Assert.Equal(0, c));
		}

		[Fact]
		public void NumbersArePaddedAndCut()
		{
			STR_drawUshortS(42, 5, 0, 0);
			STR_drawUshortS(12345, 3, 5, 0);
			STR_drawUshortS(0, 3, 8, 0);
			// S pads with spaces and keeps only the last digits: 42 in 5 cells gives "   42", and
			// 12345 in 3 cells gives "345".
			Assert.Equal("   42345  0", Cells(0, 0, 11));
			STR_drawUshortZ(42, 5, 0, 1);
			STR_drawUshortZ(12345, 3, 5, 1);
			STR_drawUshortZ(0, 3, 8, 1);
			Assert.Equal("00042345000", Cells(0, 1, 11));
		}

		[Fact]
		public void KeysDriveTheSticks()
		{
			// A held key counts up by one per next() call and stops at 127. Release restarts the
			// count at -1 and counts down to -128, and then the stick returns to 0.
			OnKeyDown(new KeyEventArgs(Keys.Up));
			next();
			Assert.Equal(1, STD_mStick[STICK_UP]);
			for (int i = 0; i < 200; ++i)
			{
				next();
			}
			Assert.Equal(127, STD_mStick[STICK_UP]);
			OnKeyUp(new KeyEventArgs(Keys.Up));
			next();
			Assert.Equal(-1, STD_mStick[STICK_UP]);
			for (int i = 0; i < 127; ++i)
			{
				next();
			}
			Assert.Equal(-128, STD_mStick[STICK_UP]);
			next();
			Assert.Equal(0, STD_mStick[STICK_UP]);

			Keys[] keys = { Keys.NumPad8, Keys.Right, Keys.S, Keys.H, Keys.Z, Keys.X };
			for (int i = 0; i < STICK_MAX; ++i)
			{
				OnKeyDown(new KeyEventArgs(keys[i]));
				next();
				// The stick still reads 1 after release, because counters change only in next().
				OnKeyUp(new KeyEventArgs(keys[i]));
				Assert.Equal(1, STD_mStick[i]);
				Assert.Single(Array.FindAll(STD_mStick, s => s > 0));
				next();
			}
		}

		[Fact]
		public void OnTimerRunsTwoFramesAndSkipsTheBacklog()
		{
			OnActivated(EventArgs.Empty);
			// Backdating mTickCount by 1000 makes a second appear to have passed, yet only two
			// frames are expected to run rather than the whole backlog.
			mTickCount -= 1000;
			onTimer(null, EventArgs.Empty);
			Assert.Equal(2, mTicks);
			Assert.Equal(60, mCount);
		}

		[Fact]
		public void ResizeFitsTheCells()
		{
			ClientSize = new Size(800, 600);
			Assert.Equal(25, sTSize);
			ClientSize = new Size(768, 576);
			Assert.Equal(24, sTSize);
		}

		[Fact]
		public unsafe void MemsetFillsBothForms()
		{
			byte[] bytes = new byte[4];
			fixed (byte* p = bytes)
			{
				STD_memset(p, 7, 3);
			}
			Assert.Equal(new byte[] { 7, 7, 7, 0 }, bytes);
			int[] ints = new int[3];
			STD_memset(ints, 5, 2);
			Assert.Equal(new int[] { 5, 5, 0 }, ints);
		}

		[Fact]
		public void DrawTVRAMClearsTheCell()
		{
			using (Bitmap bmp = new Bitmap(sTSize, sTSize))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.Red);
				// Cell 0 is expected to paint black from corner to corner over the red fill.
				drawTVRAM(g, 0);
				Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(1, 1).ToArgb());
				Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(sTSize - 1, sTSize - 1).ToArgb());
			}
		}
	}
}
