/*
 * Runs a Windows Forms window as a 32 by 24 screen of byte codes drawn as ANK glyphs, with a
 * timer-paced frame loop and six stick and button states read from the keyboard. Key events set
 * STD_mKey; each frame next() calls the onTick override, which writes codes into mVTVRAM through
 * the STR_ helpers, then rescans the keys. onTimer repaints only cells whose mRTVRAM copy differs,
 * while OnPaint redraws all of them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TForm
{
public partial class TForm : Form
{
	public static int FPS = 60;// 画面更新頻度
	public static int HEIGHT = 24;// TVRAM サイズ HEIGHT x WIDTH
	public static int WIDTH = 32;// TVRAM サイズ HEIGHT x WIDTH
	public static int STICK_UP = 0, STICK_RIGHT = 1, STICK_DOWN = 2, STICK_LEFT = 3, STICK_A = 4, STICK_B = 5, STICK_MAX = 6;
	public static char[] ANK = new char[256]{
				'　','月','火','水','木','金','土','日','年','円','時','分','秒','百','千','万','π','┻','┳','┫','┣','╋','┃','━','┏','┓','┗','┛','×','大','中','小',//0x1f
				'　','！','”','＃','＄','％','＆','’','（','）','＊','＋','，','－','．','／','０','１','２','３','４','５','６','７','８','９','：','；','＜','＝','＞','？',//0x3f
				'＠','Ａ','Ｂ','Ｃ','Ｄ','Ｅ','Ｆ','Ｇ','Ｈ','Ｉ','Ｊ','Ｋ','Ｌ','Ｍ','Ｎ','Ｏ','Ｐ','Ｑ','Ｒ','Ｓ','Ｔ','Ｕ','Ｖ','Ｗ','Ｘ','Ｙ','Ｚ','［','￥','］','＾','＿',//0x5f
				'‘','ａ','ｂ','ｃ','ｄ','ｅ','ｆ','ｇ','ｈ','ｉ','ｊ','ｋ','ｌ','ｍ','ｎ','ｏ','ｐ','ｑ','ｒ','ｓ','ｔ','ｕ','ｖ','ｗ','ｘ','ｙ','ｚ','｛','｜','｝','～','　',//0x7f
				'▲','▼','★','◆','○','●','を','ぁ','ぃ','ぅ','ぇ','ぉ','ゃ','ゅ','ょ','っ','　','あ','い','う','え','お','か','き','く','け','こ','さ','し','す','せ','そ',//0x9f
				'　','。','「','」','、','・','ヲ','ァ','ィ','ゥ','ェ','ォ','ャ','ュ','ョ','ッ','ー','ア','イ','ウ','エ','オ','カ','キ','ク','ケ','コ','サ','シ','ス','セ','ソ',//0xbf
				'タ','チ','ツ','テ','ト','ナ','ニ','ヌ','ネ','ノ','ハ','ヒ','フ','ヘ','ホ','マ','ミ','ム','メ','モ','ヤ','ユ','ヨ','ラ','リ','ル','レ','ロ','ワ','ン','゛','゜',//0xdf
				'た','ち','つ','て','と','な','に','ぬ','ね','の','は','ひ','ふ','へ','ほ','ま','み','む','め','も','や','ゆ','よ','ら','り','る','れ','ろ','わ','ん','　','　',//0xff
	};

	public Font mFont;					//  フォント
	public static int sTSize = 24;		//  1文字の実ドットサイズ
	public Graphics mG;					//  Graphics

	public int mTickCount;				//  startCount
	public int mCount;					//  現在のフレーム

	public Timer mTimer = null;			//  フレームループ

	/// <summary>
	/// mVTVRAM is what the game writes and mRTVRAM is what was last drawn; each stores its cells
	/// row by row at ty * WIDTH + tx.
	/// </summary>
	public byte[] mVTVRAM = new byte[HEIGHT * WIDTH];	//  textVRAM
	public byte[] mRTVRAM = new byte[HEIGHT * WIDTH];	//  realVRAM

	public static Random sRnd = new Random();	//  乱数

	public byte[]  STD_mKey = new byte[256];		//  キーマトリクス
	public byte    STD_mMatrix = new byte();	//  コントローラマトリックス
	public sbyte[] STD_mStick = new sbyte[STICK_MAX];	//  スティック状態, 正:入力中フレーム数, 負:離してからのフレーム数

	protected void STR_cls()
	{
		Array.Clear(mVTVRAM, 0, mVTVRAM.Length);
	}

	protected void STR_drawChar(int s, int tx, int ty)
	{
		STR_drawChar((sbyte)s, tx, ty);
	}

	protected void STR_drawChar(char s, int tx, int ty)
	{
		STR_drawChar((sbyte)s, tx, ty);
	}

	protected void STR_drawChar(sbyte s, int tx, int ty)
	{
		mVTVRAM[ty * WIDTH + tx] = (byte)s;
	}

	protected void STR_drawString(String s, int len, int tx, int ty)
	{
		STR_drawString(System.Text.Encoding.ASCII.GetBytes(s), len, tx, ty);
	}

	unsafe protected void STR_drawString(sbyte* s, int len, int tx, int ty)
	{
		STR_drawString((byte*)s, len, tx, ty);
	}

	/// <summary>
	/// Copies len bytes in one straight run, so text running past the last column continues on the
	/// following row; len must not exceed s.Length.
	/// </summary>
	protected void STR_drawString(byte[] s, int len, int tx, int ty)
	{
		for(int l = 0; l < len; ++l)
		{
			mVTVRAM[ty * WIDTH + tx + l] = s[l];
		}
	}

	unsafe protected void STR_drawString(byte* s, int len, int tx, int ty)
	{
		for(int l = 0; l < len; ++l)
		{
			mVTVRAM[ty * WIDTH + tx + l] = *(s + l);
		}
	}

	/// <summary>
	/// Writes digits right to left so the number ends at column tx + len - 1, then pads with
	/// spaces: 42 with len 5 gives three spaces and 42. Digits beyond len are dropped.
	/// </summary>
	protected void STR_drawUshortS(ushort val, int len, int tx, int ty)
	{
		while (len-- > 0)
		{
			mVTVRAM[ty * WIDTH + tx + len] = (byte)('0' + (val % 10));
			val = (ushort)(val / 10);
			if (val == 0)
			{
				while (len-- > 0)
				{
					STR_drawChar(' ', tx + len, ty);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Same right-to-left digits but zero padded, e.g. 42 with len 5 gives 00042; higher digits
	/// that do not fit are lost.
	/// </summary>
	protected void STR_drawUshortZ(ushort val, int len, int tx, int ty)
	{
		while (len-- > 0)
		{
			mVTVRAM[ty * WIDTH + tx + len] = (byte)('0' + (val % 10));
			val = (ushort)(val / 10);
		}
	}

	protected int STR_strlen(string s)
	{
		int l = s.Length;

		return l;
	}

	unsafe protected int STR_strlen(sbyte* s)
	{
		int l = 0;
		while (*s != 0)
		{
			++l;
			++s;
		}
		return l;
	}

	protected sbyte STD_rnd()
	{
		sbyte r = (sbyte)sRnd.Next(128);
		return r;
	}

	protected sbyte STD_rndNext(int max)
	{
		// Returns 0 to max - 1; a max above 128 lets the cast to sbyte turn results negative.
		sbyte r = (sbyte)sRnd.Next(max);
		return r;
	}

	protected void STD_scanMatrix()
	{
		// Sets one bit per STICK_ index from the 0/1 key states, several keys per bit; holding
		// Right and Z gives 0x12.
		STD_mMatrix = 0;
		STD_mMatrix |= STD_mKey[(int)Keys.NumPad8];
		STD_mMatrix |= STD_mKey[(int)Keys.Up];
		STD_mMatrix |= STD_mKey[(int)Keys.W];
		STD_mMatrix |= STD_mKey[(int)Keys.U];
		STD_mMatrix |= STD_mKey[(int)Keys.K];
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.NumPad6] << STICK_RIGHT);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.Right] << STICK_RIGHT);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.D] << STICK_RIGHT);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.L] << STICK_RIGHT);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.NumPad2] << STICK_DOWN);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.Down] << STICK_DOWN);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.S] << STICK_DOWN);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.J] << STICK_DOWN);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.NumPad4] << STICK_LEFT);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.Left] << STICK_LEFT);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.A] << STICK_LEFT);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.H] << STICK_LEFT);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.Enter] << STICK_A);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.Space] << STICK_A);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.Z] << STICK_A);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.NumPad0] << STICK_B);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.Escape] << STICK_B);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.OemCloseBrackets] << STICK_B);
		STD_mMatrix |= (byte)(STD_mKey[(int)Keys.X] << STICK_B);
	}

	//
	//  ---  TForm  ---  
	//

	public static void DrawChar(Graphics g, char c, Font font, int x, int y, Color fc, Color bc)
	{
		Point p = new Point(x, y);
		TextRenderer.DrawText(g, "" + c, font, p, fc, bc, TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
	}

	//
	//  ---  TForm  ---  
	//

	protected override void OnKeyDown(KeyEventArgs e)
	{
		int c = (int)e.KeyCode;
		if (c >= 0 && c < 256)
		{
			STD_mKey[c] = 1;
		}
	}

	//
	//  ---  TForm  ---  
	//

	protected override void OnKeyUp(KeyEventArgs e)
	{
		int c = (int)e.KeyCode;
		if (c >= 0 && c < 256)
		{
			STD_mKey[c] = 0;
		}
	}

	//
	//  ---  TForm  ---  
	//

	protected override void OnLoad(EventArgs e)
	{
		// Opaque stops the background being erased before painting, since OnPaint fills the whole
		// client area itself.
		this.SetStyle(ControlStyles.Opaque, true);
		ClientSize = new Size(sTSize * WIDTH, sTSize * HEIGHT);
	}

	//
	//  ---  TForm  ---  
	//

	protected override void OnPaint(PaintEventArgs e)
	{
		Graphics g = e.Graphics;
		Color bc;

		bc = Color.FromArgb(0x33, 0x33, 0x33);
		using (SolidBrush brush = new SolidBrush(bc))
		{
			g.FillRectangle(brush, 0, 0, ClientSize.Width, ClientSize.Height);
		}
		int i;
		for (i = 0; i < HEIGHT * WIDTH; ++i)
		{
			drawTVRAM(g, i);
		}
	}

	//
	//  ---  TForm  ---  
	//

	protected override void OnActivated(EventArgs e)
	{
		if (mTimer == null)
		{
			mTimer = new Timer();
			mTimer.Tick += new EventHandler(onTimer);
			// Ticks as often as the timer allows; frame pacing comes from the elapsed-time checks
			// in onTimer.
			mTimer.Interval = 1;
			mTickCount = Environment.TickCount;
			mTimer.Start();
		}
	}

	//
	//  ---  TForm  ---  
	//

	protected override void OnSizeChanged(EventArgs e)
	{
		// Guards against a zero cell size; the cell is the largest whole size fitting both ways,
		// e.g. a 1000 by 600 client gives 25.
		if (ClientSize.Width >= WIDTH && ClientSize.Height >= HEIGHT)
		{
			sTSize = Math.Min(ClientSize.Width / WIDTH, ClientSize.Height / HEIGHT);
			mFont?.Dispose();
			mFont = new Font("MS Gothic", sTSize, FontStyle.Regular, GraphicsUnit.Pixel);
			this.Invalidate();
		}
	}

	//
	//  ---  TForm  ---  
	//

	protected void drawTVRAM(Graphics g, int i)
	{
		mRTVRAM[i] = mVTVRAM[i];
		Color fc, bc;
		bc = Color.FromArgb(0, 0, 0);
		fc = Color.FromArgb(255, 255, 255);
		using (SolidBrush brush = new SolidBrush(bc))
		{
			// Cell i sits at column i % WIDTH and row i / WIDTH, so i = 40 is column 8, row 1.
			g.FillRectangle(brush, (i % WIDTH) * sTSize, (i / WIDTH) * sTSize, sTSize, sTSize);
		}
		DrawChar(g, ANK[mRTVRAM[i]], mFont, (i % WIDTH) * sTSize, (i / WIDTH) * sTSize, fc, bc);
	}

	//
	//  ---  TForm  ---  
	//

	protected  void next()
	{
		++mCount;
		// onTick runs before the rescan, so it sees stick states from the previous frame's keys.
		onTick();
		for (int i = 0; i < STICK_MAX; ++i)
		{
			// Held counts climb to a cap of 127; release counts fall from -1 to -128 and then
			// reset to 0.
			if ((STD_mStick[i] > 0) && (STD_mStick[i] < 127))
			{
				++STD_mStick[i];
			}

			if (STD_mStick[i] == -128)
			{
				STD_mStick[i] = 0;
			}
			else if (STD_mStick[i] < 0)
			{
				--STD_mStick[i];
			}
		}
		STD_scanMatrix();
		for (int i = 0; i < STICK_MAX; ++i)
		{
			// A fresh press starts at 1 and a release at -1; a held key keeps the count it was
			// given above.
			if ((STD_mMatrix & (1 << i)) != 0)
			{
				if (STD_mStick[i] <= 0)
				{
					STD_mStick[i] = 1;
				}
			}
			else
			{
				if (STD_mStick[i] > 0)
				{
					STD_mStick[i] = -1;
				}
			}
		}
	}

	//
	//  ---  TForm  ---  
	//

	protected virtual void onTick()
	{
	}

	//
	//  ---  TForm  ---  
	//

	protected  void onTimer(object sender, EventArgs e)
	{
		int elapsed = Environment.TickCount - mTickCount;
		// Frame n is due n * 1000 / FPS milliseconds after start; two checks let a late tick run
		// at most two frames to catch up.
		if (elapsed > mCount * 1000 / FPS)
		{
			next();
		}
		if (elapsed > mCount * 1000 / FPS)
		{
			next();
		}
		// Frames still overdue are skipped without running: at 100 ms with mCount 2, two frames
		// run, then mCount jumps from 4 to 6.
		while (elapsed >= (mCount + 1) * 1000 / FPS)
		{
			++mCount;
		}

		using (Graphics g = this.CreateGraphics())
		{
			for (int i = 0; i < HEIGHT * WIDTH; ++i)
			{
				// Only cells changed since they were last drawn are repainted.
				if (mRTVRAM[i] != mVTVRAM[i])
				{
					drawTVRAM(g, i);
				}
			}
		}
	}
}
}
