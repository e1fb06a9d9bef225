/*
 * Holds the game's serializable record types. ByteA and IntA are fixed-size arrays with
 * bounds-checked access, bit flags and length-prefixed binary persistence. COpt saves option
 * settings to "saveo.dat" and loads them back through Master's file helpers. CInit seeds a CPara
 * through init, and CPara writes and reads its saved fields in the same order. Enemy templates in
 * EPara are copied into EneAL, while BPara combines base stats with timed buffs in st/stt and
 * ability bonuses looked up in Master.m_nAbl. BCmd keeps a private SPara copy of its skill, and
 * BNum counts up from a negative start.
 */
using UnityEngine;

[System.Serializable]
public class ByteA
{
	public byte[]	d;
	
	/// <summary>
	/// The length is set here, but Load can grow the array; no method shrinks it.
	/// </summary>
	public		ByteA(int l){d = new byte[l];}
	public virtual	void	zero()
	{
		int n;
		for (n = 0; n < d.Length; n++)
			d[n] = 0;
	}
	public virtual	void	Set(int n, byte v)
	{
		if (n < 0 || n >= d.Length) return;
		d[n] = v;
	}
	public virtual	byte	Get(int n)
	{
		if (n < 0 || n >= d.Length) return 0;
		return d[n];
	}
	/// <summary>
	/// Reads s bytes starting at n as a little-endian integer, stopping early at the end of the
	/// array. Two-byte values are sign-extended: bytes 0xFE,0xFF give 65534, then ((65534 + 32768)
	/// &amp; 0xffff) - 32768 = 32766 - 32768 = -2. Other widths get no explicit sign adjustment.
	/// </summary>
	public virtual	int	Get(int n, int s)
	{
		if (n < 0 || n >= d.Length) return 0;
		int i, x;
		x = 0;
		for (i = 0; i < s && (n + i < d.Length); i++)
			x |= d[n + i] << (i << 3);
		if (s == 2 && (x & 32768) != 0)
			x = ((x + 32768) & 0xffff) - 32768;
		return x;
	}
	/// <summary>
	/// Treats the array as a bit field: bit n lives in byte n&gt;&gt;3 at position n&amp;7, so flag
	/// 19 is bit 3 of d[2].
	/// </summary>
	public virtual	void	fSet(int n, bool f)
	{
		int ni;
		ni = n >> 3;
		if (n < 0 || ni >= d.Length) return;
		if (f)
			d[ni] = (byte)(d[ni] | (1 << (n & 7)));
		else
			d[ni] = (byte)(d[ni] & ~(1 << (n & 7)));
	}
	public virtual	bool	fGet(int n)
	{
		int ni;
		ni = n >> 3;
		if (n < 0 || ni >= d.Length) return false;
		return ((d[ni] & (1 << (n & 7))) != 0);
	}
	/// <summary>
	/// Copies up to l bytes from offset x into b, starting at b[0]. A negative x trims the front of
	/// the range, so x=-2, l=5 copies d[0..2] into b[0..2]. A range past the end is cut to fit, and
	/// nothing is copied when the remaining length is zero or less.
	/// </summary>
	public virtual	void	aGet(int x, int l, byte[] b)
	{
		int n;
		if (x < 0)
		{
			l += x;
			x = 0;
		}
		if (x + l > d.Length) l = d.Length - x;
		if (l <= 0) return;
		for (n = 0; n < l; n++)
			b[n] = d[x + n];
	}
	/// <summary>
	/// Writes a 32-bit length and then the raw bytes, the layout Load reads back.
	/// </summary>
	public virtual	void	Save(System.IO.BinaryWriter fo)
	{
		int l;
		l = d.Length;
		fo.Write(l);
		fo.Write(d);
	}
	/// <summary>
	/// Reads the length prefix and enlarges the array when the stored data is longer. Any tail
	/// beyond the stored length is zero-filled, so a shorter record keeps the current size with the
	/// remaining entries cleared.
	/// </summary>
	public virtual	void	Load(System.IO.BinaryReader fi)
	{
		int n;
		int l;
		l = fi.ReadInt32();
		if (l > d.Length) d = new byte[l];
		fi.Read(d, 0, l);
		for (n = l; n < d.Length; n++)
			d[n] = 0;
	}
}

[System.Serializable]
public class IntA
{
	public int[]	d;
	
	public		IntA(int l){d = new int[l];}
	public virtual	void	zero()
	{
		int n;
		for (n = 0; n < d.Length; n++)
			d[n] = 0;
	}
	public virtual	void	Set(int n, int v)
	{
		if (n < 0 || n >= d.Length) return;
		d[n] = v;
	}
	public virtual	int		Get(int n)
	{
		if (n < 0 || n >= d.Length) return 0;
		return d[n];
	}
	/// <summary>
	/// Bit n lives in int n&gt;&gt;5 at position n&amp;31; for example, flag 37 is bit 5 of d[1].
	/// </summary>
	public virtual	void	fSet(int n, bool f)
	{
		int ni;
		ni = n >> 5;
		if (n < 0 || ni >= d.Length) return;
		if (f)
			d[ni] |= 1 << (n & 31);
		else
			d[ni] &= ~(1 << (n & 31));
	}
	public virtual	bool	fGet(int n)
	{
		int ni;
		ni = n >> 5;
		if (n < 0 || ni >= d.Length) return false;
		return ((d[ni] & (1 << (n & 31))) != 0);
	}
	public virtual	void	Save(System.IO.BinaryWriter fo)
	{
		int n;
		int l;
		l = d.Length;
		fo.Write(l);
		for (n = 0; n < d.Length; n++)
			fo.Write(d[n]);
	}
	/// <summary>
	/// Grows to the stored length when needed and zeroes entries past it, matching ByteA.Load.
	/// </summary>
	public virtual	void	Load(System.IO.BinaryReader fi)
	{
		int n;
		int l;
		l = fi.ReadInt32();
		if (l > d.Length) d = new int[l];
		for (n = 0; n < l; n++)
			d[n] = fi.ReadInt32();
		for (n = l; n < d.Length; n++)
			d[n] = 0;
	}
}

[System.Serializable]
public class bgmData
{
	public bool l;
	public string nm;
	public	bgmData(string a)
	{
		nm = a;
		l = true;
	}
	public	bgmData(string a, bool b)
	{
		nm = a;
		l = b;
	}
}

[System.Serializable]
public class ImgData
{
	public	float	ex;
	public	string	nm;
	public	bool	by;
	public	ImgData(string a)
	{
		nm = a;
		ex = 1;
		by = false;
	}
	public	ImgData(string a, float b)
	{
		nm = a;
		ex = b;
		by = false;
	}
	/// <summary>
	/// Loads nm through Resources.Load and casts the result with as. A null name, an asset that is
	/// not a Texture, or an exception during the load each yield null.
	/// </summary>
	public virtual	Texture	Load()
	{
		if (nm == null) return null;
		Texture z = null;
		try	{ z = Resources.Load(nm) as Texture; }
		catch(System.Exception) {	z = null;	}
		return z;
	}
}

[System.Serializable]
public class COpt
{
	public	bool	@is;
	public	int	bgm;
	public	int	se;
	public	int	vce;
	public	bool	vib;
	public	bool	str;
	public	bool	pad;
	public	bool	mot;
	public	bool	cin;
	public	int	exe;
	public	int	@file;
	public	bool	pv;
	public	bool	ga;
	public	bool	ga0;
	public	bool	gai;
	public	bool	anal;
	public	bool	anal0;
	public	int	win;
	public	bool	pays;

	public	COpt()
	{
		@is = str = pad = mot = cin = ga = ga0 = pays = false;
		gai = anal = anal0 = true;
		pv = vib = true;
		bgm = se = vce = 80;
		win = @file = 0;
	}
	/// <summary>
	/// Writes the fields in a fixed order that Load reads back in the same order. exe, ga0 and
	/// anal0 are not written.
	/// </summary>
	public virtual	void	Save()
	{
		var fo = Master.getFileW("saveo.dat");
		fo.Write(@is);
		fo.Write(str);
		fo.Write(pad);
		fo.Write(mot);
		fo.Write(cin);
		fo.Write(vib);
		fo.Write(bgm);
		fo.Write(se);
		fo.Write(vce);
		fo.Write(@file);
		fo.Write(pv);
		fo.Write(win);
		fo.Write(ga);
		fo.Write(gai);
		fo.Write(anal);
		fo.Write(pays);
		// Appends 32 zero bytes after the last field; Load does not read them.
		fo.Write(new byte[32]);
		fo.Close();
	}
	/// <summary>
	/// Reads only when the stream has content, so an empty file keeps the constructor defaults. The
	/// reader is closed in both cases.
	/// </summary>
	public virtual	void	Load()
	{
		var fi = Master.getFileR("saveo.dat");
		if (fi.BaseStream.Length > 0)
		{
			@is = fi.ReadBoolean();
			str = fi.ReadBoolean();
			pad = fi.ReadBoolean();
			mot = fi.ReadBoolean();
			cin = fi.ReadBoolean();
			vib = fi.ReadBoolean();
			bgm = fi.ReadInt32();
			se = fi.ReadInt32();
			vce = fi.ReadInt32();
			@file = fi.ReadInt32();
			pv = fi.ReadBoolean();
			win = fi.ReadInt32();
			// ga0 and anal0 receive the same loaded values as ga and anal, since they have no
			// stored values of their own.
			ga0 = ga = fi.ReadBoolean();
			gai = fi.ReadBoolean();
			anal0 = anal = fi.ReadBoolean();
			pays = fi.ReadBoolean();
		}
		fi.Close();
	}
}

[System.Serializable]
public class CCur
{
	public	int	x;
	public	int	y;
	public	int	mx;
	public	int	my;
	public	int	etc;
	public	CCur()
	{
	}
	public virtual	void	Init()
	{
		x = y = mx = my = etc = 0;
	}
}

[System.Serializable]
public class CInit
{
	public	string	nm;
	public	int	exp;
	public	int	mhp_a;
	public	int	mmp_a;
	public	int	atk_a;
	public	int	mag_a;
	public	int	spd_a;
	public	int	wlv;
	public	int	wsln;
	public	int	cst;
	public	int[]	wslot;
	public	int[]	skl;
	public	int[]	sklp;
	public	int	acc0;
	public	int	acc1;
	public	CInit()
	{
		wslot = new int[10];
		skl = new int[5];
		sklp = new int[5];
		int n;
		nm = string.Empty;
		exp = mhp_a = mmp_a = atk_a = mag_a = spd_a = cst = 0;
		wlv = wsln = 1;
		for (n = 0; n < 10; n++)
			wslot[n] = -1;
		for (n = 0; n < 5; n++)
		{
			skl[n] = -1;
			sklp[n] = 0;
		}
		acc0 = acc1 = -1;
	}
}
[System.Serializable]
public class CPara
{
	[System.NonSerialized]
	public	static		int[]	st_rate = new int[] {10, 2, 10, 10, 3};
	[System.NonSerialized]
	public	static		int[]	st_par =  new int[] {100, 100, 60, 60, 100};
	public	int	id;
	public	string	nm;
	public	int	exp;
	public	int	mhp;
	public	int	hp;
	public	int	mmp;
	public	int	mp;
	public	int	atk;
	public	int	mag;
	public	int	spd;
	public	int	cri;
	public	int	hit;
	public	int	avd;
	public	int	mhp_b;
	public	int	mmp_b;
	public	int	atk_b;
	public	int	mag_b;
	public	int	spd_b;
	public	int	cri_b;
	public	int	hit_b;
	public	int	avd_b;
	public	int	mhp_a;
	public	int	mmp_a;
	public	int	atk_a;
	public	int	mag_a;
	public	int	spd_a;
	public	int[]	r;
	public	int[]	rl;
	public	int	rpo;
	public	int	wlv;
	public	int	wsln;
	public	int	cst;
	public	int[]	wslot;
	public	WUPara[]	wu_lv;
	public	WUPara[]	wu_sl;
	public	int[]	skl;
	public	int[]	sklp;
	public	int[]	skl_l;
	public	int[]	sklp_u;
	public	int	acc0;
	public	int	acc1;
	public	int	skl_atk;
	public	int	skl_exe;
	public	string[]	exe_exp;
	public	CPara()
	{
		r = new int[16];
		rl = new int[7];
		wslot = new int[10];
		wu_lv = new WUPara[10];
		wu_sl = new WUPara[10];
		skl = new int[5];
		sklp = new int[5];
		skl_l = new int[25];
		sklp_u = new int[25];
		exe_exp = new string[2];
		int n;
		nm = string.Empty;
		mhp_a = mmp_a = atk_a = mag_a = spd_a = 0;
		for (n = 0; n < r.Length; n++)
			r[n] = 100;
		// Every entry of r starts at 100 except r[5], which starts at -100; EPara and BPara use
		// the same defaults.
		r[5] = -100;
		for (n = 0; n < rl.Length; n++)
			rl[n] = 5;
		rpo = 8;
		wlv = 1;
		wsln = 1;
		for (n = 0; n < 10; n++)
			wslot[n] = -1;
		for (n = 0; n < 10; n++)
		{
			wu_lv[n] = new WUPara();
			wu_sl[n] = new WUPara();
		}
		for (n = 0; n < 5; n++)
		{
			skl[n] = -1;
			sklp[n] = 0;
		}
		for (n = 0; n < 25; n++)
		{
			skl_l[n] = -1;
			sklp_u[n] = 0;
		}
		acc0 = acc1 = -1;
		skl_atk = skl_exe = 0;
		exe_exp[0] = exe_exp[1] = string.Empty;
	}
	/// <summary>
	/// Copies the starting values from ci, leaving hp, mp and the derived stats as they are. The
	/// loops need ci's arrays to hold at least 10 and 5 entries, which CInit's constructor
	/// provides.
	/// </summary>
	public virtual	void	init(CInit ci)
	{
		int n;
		nm = ci.nm;
		exp = ci.exp;
		mhp_a = ci.mhp_a;
		mmp_a = ci.mmp_a;
		atk_a = ci.atk_a;
		mag_a = ci.mag_a;
		spd_a = ci.spd_a;
		wlv = ci.wlv;
		wsln = ci.wsln;
		cst = ci.cst;
		acc0 = ci.acc0;
		acc1 = ci.acc1;
		for (n = 0; n < 10; n++)
			wslot[n] = ci.wslot[n];
		for (n = 0; n < 5; n++)
			skl[n] = ci.skl[n];
		for (n = 0; n < 5; n++)
			sklp[n] = ci.sklp[n];
	}
	public virtual	int	getLv()	{	return	getLv(exp);	}
	/// <summary>
	/// Returns the highest level a, from -1 to 200, whose threshold (a*a-1)*20 does not exceed n:
	/// the loop stops at the first larger threshold and steps back one. For exp 100 the thresholds
	/// are -20, 0, 60, 160, so it breaks at a=3 and returns 2. Exp of LvExp(200) or more runs the
	/// loop out and gives 200.
	/// </summary>
	public virtual	int	getLv(int n)
	{
		int a;
		for (a = 0; a <= 200; a++)
			if (n < (a * a - 1) * 20)	break;
		return	a - 1;
	}
	/// <summary>
	/// LvExp gives the same threshold getLv tests, so getLv(LvExp(k)) returns k for k from 0 to
	/// 200. ExpMax is the threshold of level 200.
	/// </summary>
	public	static int	ExpMax()	{	return	LvExp(200);	}
	public	static int	LvExp(int n) {	return	(n * n - 1) * 20;	}
	/// <summary>
	/// Counts how many of the ten wslot entries and the two acc fields hold id n, so an item
	/// present in two places counts twice.
	/// </summary>
	public virtual	int	getItemNum(int n)
	{
		int i;
		int x;
		x = 0;
		for (i = 0; i < 10; i++)
			if (wslot[i] == n) x++;
		if (acc0 == n) x++;
		if (acc1 == n) x++;
		return	x;
	}
	/// <summary>
	/// wlv is 1-based, hence wlv - 1 into wu_lv, and cst indexes that entry's four-element cst
	/// array. Returns -1 when wlv is not positive, cst is negative or the entry is null.
	/// </summary>
	public virtual	int	getWEQ()
	{
		if (wlv <= 0 || cst < 0) return	-1;
		if (wu_lv[wlv - 1] == null) return	-1;
		return	wu_lv[wlv - 1].cst[cst];
	}
	public virtual	string	getWN()
	{
		return	getWN(wlv, cst);
	}
	/// <summary>
	/// Same lookup as getWEQ but into the wn name array, returning an empty string in the same
	/// cases.
	/// </summary>
	public virtual	string	getWN(int a, int b)
	{
		if (a <= 0 || b < 0) return	string.Empty;
		if (wu_lv[a - 1] == null) return	string.Empty;
		return	wu_lv[a - 1].wn[b];
	}
	/// <summary>
	/// Maps 0-6 to mhp, mmp, atk, mag, spd, avd and cri; note that 5 is avd and 6 is cri. Any other
	/// index gives 0.
	/// </summary>
	public virtual	int	getPara(int n)
	{
		switch (n)
		{
			case	0: return	mhp;
			case	1: return	mmp;
			case	2: return	atk;
			case	3: return	mag;
			case	4: return	spd;
			case	5: return	avd;
			case	6: return	cri;
		}
		return 0;
	}
	/// <summary>
	/// The counts 10 and 5 are written ahead of the arrays so Load knows how many entries follow.
	/// skl and sklp share the single count 5.
	/// </summary>
	public virtual	void	Save(System.IO.BinaryWriter fo)
	{
		int n;
		fo.Write(id);
		fo.Write(nm);
		fo.Write(exp);
		fo.Write(hp);
		fo.Write(mp);
		fo.Write(mhp_a);
		fo.Write(mmp_a);
		fo.Write(atk_a);
		fo.Write(mag_a);
		fo.Write(spd_a);
		fo.Write(wlv);
		fo.Write(wsln);
		fo.Write(cst);
		fo.Write(10);
		for (n = 0; n < 10; n++)
			fo.Write(wslot[n]);
		fo.Write(5);
		for (n = 0; n < 5; n++)
			fo.Write(skl[n]);
		for (n = 0; n < 5; n++)
			fo.Write(sklp[n]);
		fo.Write(acc0);
		fo.Write(acc1);
	}
	/// <summary>
	/// Reads fields in exactly Save's order. For each counted array, entries past the stored count
	/// are filled with -1, so a record with fewer entries still defines every slot.
	/// </summary>
	public virtual	void	Load(System.IO.BinaryReader fo)
	{
		int n;
		int i;
		id = fo.ReadInt32();
		nm = fo.ReadString();
		exp = fo.ReadInt32();
		hp = fo.ReadInt32();
		mp = fo.ReadInt32();
		mhp_a = fo.ReadInt32();
		mmp_a = fo.ReadInt32();
		atk_a = fo.ReadInt32();
		mag_a = fo.ReadInt32();
		spd_a = fo.ReadInt32();
		wlv = fo.ReadInt32();
		wsln = fo.ReadInt32();
		cst = fo.ReadInt32();
		i = fo.ReadInt32();
		for (n = 0; n < i; n++)
			wslot[n] = fo.ReadInt32();
		for (; n < 10; n++)
			wslot[n] = -1;
		i = fo.ReadInt32();
		for (n = 0; n < i; n++)
			skl[n] = fo.ReadInt32();
		for (; n < 5; n++)
			skl[n] = -1;
		for (n = 0; n < i; n++)
			sklp[n] = fo.ReadInt32();
		for (; n < 5; n++)
			sklp[n] = -1;
		acc0 = fo.ReadInt32();
		acc1 = fo.ReadInt32();
	}
}
[System.Serializable]
public class WUPara
{
	public int	mny;
	public int[]	item;
	public int[]	item_n;
	public int	lv;
	public int	slot;
	public int[]	cst;
	public string[]	wn;
	public string[]	we;
	public WUPara()
	{
		item = new int[5];
		item_n = new int[5];
		cst = new int[4];
		wn = new string[4];
		we = new string[4];
		int i;
		for (i = 0; i < 5; i++)
			item[i] = -1;
		for (i = 0; i < 4; i++)
			wn[i] = string.Empty;
	}
	/// <summary>
	/// Copies element by element into this object's own arrays, so later edits to wu's arrays do
	/// not reach this copy. Strings are immutable, so sharing their references has the same effect
	/// as copying them.
	/// </summary>
	public virtual	void	cpy(WUPara wu)
	{
		int n;
		mny = wu.mny;
		for (n = 0; n < 5; n++)
		{
			item[n] = wu.item[n];
			item_n[n] = wu.item_n[n];
		}
		lv = wu.lv;
		slot = wu.slot;
		for (n = 0; n < 4; n++)
		{
			cst[n] = wu.cst[n];
			wn[n] = wu.wn[n];
			we[n] = wu.we[n];
		}
	}
}

[System.Serializable]
public class SPara
{
	public	string	nm;
	public	string	exp;
	public	int	ico;
	public	int	mp;
	public	int	sp;
	public	int	delay;
	public	int	rng;
	public	int	@base;
	public	int	pow;
	public	int[]	elm;
	public	int	hit;
	public	int	cri;
	public	int	to;
	public	int	drain;
	public	int	etc;
	public	int	wait;
	public	int[]	stat;
	public	int	sort;
	public	bool	seal;
	public	bool	no_d;
	public	bool	no_a;
	public	bool	rev;
	public	bool	no_h;
	public	int	type;
	public	int	us;
	public	int	act;
	public	int	eff;
	public	int	eff_p;
	public	int	dmg_t;
	public	int[]	se;
	public	int[]	se_t;
	public	SPara()
	{
		elm = new int[6];
		stat = new int[22];
		se = new int[3];
		se_t = new int[3];
		nm = string.Empty;
		exp = string.Empty;
		delay = 1000;
		rng = 0;
		@base = 0;
		pow = hit = 100;
		to = 0;
		type = 0;
		us = 2;
		act = 1;
		eff = -1;
		se[0] = se[1] = se[2] = -1;
	}
	/// <summary>
	/// Each stat entry packs three signed 10-bit fields: stat_v reads bits 0-9, stat_t bits 10-19
	/// and stat_r bits 20-29. A field is masked with 0x3ff and sign-extended when 0x200 is set,
	/// giving -512 to 511; for example, 0x3ff reads as 1023 - 1024 = -1.
	/// </summary>
	public virtual	int	stat_v(int tp) { var v = stat[tp] & 0x3ff; if ((v & 0x200) != 0) v -= 0x400; return v; }
	public virtual	int	stat_t(int tp) { var v = (stat[tp] >> 10) & 0x3ff; if ((v & 0x200) != 0) v -= 0x400; return v; }
	public virtual	int	stat_r(int tp) { var v = (stat[tp] >> 20) & 0x3ff; if ((v & 0x200) != 0) v -= 0x400; return v; }
	/// <summary>
	/// Masks each argument to 10 bits before packing, so values outside -512 to 511 wrap.
	/// set_stat(tp, -3, 5, 0) stores 0x3fd | 5&lt;&lt;10, which stat_v reads back as -3 and stat_t
	/// as 5.
	/// </summary>
	public virtual	void	set_stat(int tp, int v, int t, int r){stat[tp] = (v & 0x3ff) | ((t & 0x3ff) << 10) | ((r & 0x3ff) << 20);}
}

[System.Serializable]
public class IPara
{
	public	string	nm;
	public	string	exp;
	public	int	type;
	public	int	ico;
	public	int	sort;
	public	int	buy;
	public	int	sell;
	public	int	us;
	public	int	eq;
	public	int	skl;
	public	int	jem;
	public	int	tab;
	public	IPara()
	{
		nm = string.Empty;
		exp = string.Empty;
		us = 0;
		eq = skl = jem = tab = -1;
	}
}
[System.Serializable]
public class EQPara
{
	public	int	mhp;
	public	int	mmp;
	public	int	atk;
	public	int	mag;
	public	int	spd;
	public	int	cri;
	public	int	hit;
	public	int	avd;
	public	int[]	r;
	public	int	etc;
	public	int	abl;
	public	int[]	elm;
	public	EQPara()
	{
		r = new int[16];
		elm = new int[6];
		etc = abl = -1;
	}
}
[System.Serializable]
public class JPara
{
	public	int[]	tp;
	public	int[]	v;
	public	JPara()
	{
		tp = new int[3];
		v = new int[3];
		int n;
		for (n = 0; n < 3; n++)
		{
			tp[n] = -1;
			v[n] = 0;
		}
	}
}
[System.Serializable]
public class APara
{
	public	string	nm;
	public	string	exp;
	public	int	sort;
	public	int	p;
	public	int	tp;
	public	int[]	v;
	public	APara()
	{
		v = new int[3];
	}
}
[System.Serializable]
public class TPara
{
	public	string	nm;
	public	string	exp;
	public	int	p;
	public	int	sort;
	public	int[]	v;
	public	int	ac;
	public	bool	h;
	public	string	id;
	public	TPara()
	{
		v = new int[3];
		nm = string.Empty;
		exp = string.Empty;
		h = false;
		id = string.Empty;
	}
}
[System.Serializable]
public class StyPara
{
	public	string	nm;
	public	string	exp;
	public	int	f;
	public	StyPara()
	{
		nm = string.Empty;
		exp = string.Empty;
		f = 0;
	}
}
[System.Serializable]
public class SubPara
{
	public	string	nm;
	public	string	exp;
	public	int	fs;
	public	int	ft;
	public	int	f;
	public	int[]	item;
	public	int[]	num;
	public	int	get_i;
	public	int	get_m;
	public	SubPara()
	{
		item = new int[3];
		num = new int[3];
		int i;
		nm = string.Empty;
		exp = string.Empty;
		f = fs = 0;
		ft = -1;
		for (i = 0; i < 3; i++)
		{
			item[i] = -1;
			num[i] = 0;
			get_i = -1;
			get_m = 0;
		}
	}
}
[System.Serializable]
public class SHPara
{
	public	int	m;
	public	int	t;
	public	int	h;
	public	int[]	f;
	public	string[]	n;
	public	int[]	l;
	public	bool	c;
	public	SHPara()
	{
		f = new int[4];
		n = new string[4];
		l = new int[4];
		for (int i = 0; i < 4; i++)
		{
			f[i] = -1;
			n[i] = string.Empty;
			l[i] = 1;
		}
		c = false;
	}
}
[System.Serializable]
public class EPara
{
	public	string	nm;
	public	int	lv;
	public	int	mhp;
	public	int	mmp;
	public	int	atk;
	public	int	mag;
	public	int	spd;
	public	int	cri;
	public	int	hit;
	public	int	avd;
	public	int[]	r;
	public	int[]	rl;
	public	int	rpo;
	public	int	exp;
	public	int	mny;
	public	int	drop;
	public	int	drop_p;
	public	int	drop_r;
	public	int	drop_rp;
	public	int	drap_e;
	public	int	drap_ep;
	public	int	drap_ef;
	public	int	steal;
	public	int	steal_p;
	public	int	steal_r;
	public	int	steal_rp;
	public	int	steal_e;
	public	int	steal_ep;
	public	int	steal_ef;
	public	int	skl_atk;
	public	int	type;
	public	int	size;
	public	int	atk_p;
	public	int	skl_p;
	public	int	def_p;
	public	int[]	skl;
	public	int[]	skl_r;
	public	int	ai;
	public	int	sort;
	public	EPara()
	{
		r = new int[16];
		rl = new int[7];
		skl = new int[8];
		skl_r = new int[8];
		int n;
		nm = string.Empty;
		for (n = 0; n < r.Length; n++)
			r[n] = 100;
		r[5] = -100;
		for (n = 0; n < rl.Length; n++)
			rl[n] = 5;
		rpo = 8;
		drop = drop_r = steal = -1;
		atk_p = 100;
		for (n = 0; n < skl.Length; n++)
			skl[n] = -1;
		for (n = 0; n < skl_r.Length; n++)
			skl_r[n] = 0;
	}
}

[System.Serializable]
public class EneAI
{
	public	EneAi[]	s;
	public	EneAI()
	{
		s = new EneAi[8];
		for (int n = 0; n < 8; n++)
			s[n] = new EneAi();
	}
	[System.Serializable]
	public class EneAi
	{
		public	int	trg;
		public	int	act;
		public	bool	once;
		public	int	cmnt;
		public	bool	cmnt_i;
		public	int	para0;
		public	int	para1;
		public	int	act0;
		public	int	act1;
		public	int	par;
		public	EneAi()
		{
			trg = -1;
			cmnt = -1;
		}
	}
}
[System.Serializable]
public class EneAL
{
	public	int	atk_p;
	public	int	skl_p;
	public	int	def_p;
	public	int[]	skl;
	public	int[]	skl_r;
	public	int	ai;
	public	int	f;
	public	int	tn;
	public	int	v;
	/// <summary>
	/// Allocates its own eight-entry arrays and copies the template's values into them, so setVal
	/// changes stay with this instance and leave the EPara untouched.
	/// </summary>
	public	EneAL(EPara e)
	{
		skl = new int[8];
		skl_r = new int[8];
		int n;
		atk_p = e.atk_p;
		skl_p = e.skl_p;
		def_p = e.def_p;
		for (n = 0; n < 8; n++)
			skl[n] = e.skl[n];
		for (n = 0; n < 8; n++)
			skl_r[n] = e.skl_r[n];
		ai = e.ai;
		f = tn =v = 0;
	}
	/// <summary>
	/// Addresses fields by a flat index. 0-2 are atk_p, skl_p and def_p, 3-10 map to skl[0..7] and
	/// 11-18 to skl_r[0..7]. 19 sets ai and also clears f, and 20-22 set f, tn and v. Any other
	/// index changes nothing; for example, a=13 writes skl_r[2].
	/// </summary>
	public virtual	void	setVal(int a, int b)
	{
		if (a == 0) atk_p = b;
		if (a == 1) skl_p = b;
		if (a == 2) def_p = b;
		if (a >= 3 && a < 3 + 8) skl[a - 3] = b;
		if (a >= 3 + 8 && a < 3 + 8 + 8) skl_r[a - 3 - 8] = b;
		if (a == 19) {ai = b; f = 0;}
		if (a == 20) f = b;
		if (a == 21) tn = b;
		if (a == 22) v = b;
	}
	/// <summary>
	/// Flag (a, b) is bit 2a+b of f, so each a owns two adjacent bits; setFlg(3, 1, true) sets bit
	/// 7, adding 128.
	/// </summary>
	public virtual	void	setFlg(int a, int b, bool c)
	{
		if (c)
			f |= 1 << ((a << 1) + b);
		else
			f &= ~(1 << ((a << 1) + b));
	}
	public virtual bool getFlg(int a, int b) {return ((f & (1 << ((a << 1) + b))) != 0);	}
}

[System.Serializable]
public class BPara
{
	public	string	nm;
	public	int	lv;
	public	int	mhp;
	public	int	hp;
	public	int	mmp;
	public	int	mp;
	public	int	atk;
	public	int	mag;
	public	int	spd;
	public	int	cri;
	public	int	hit;
	public	int	avd;
	public	int[]	r;
	public	int[]	rl;
	public	int	rpo;
	public	int[]	st;
	public	int[]	stt;
	public	int[]	abl;
	public	int	skl_atk;
	public	int	en;
	public	int	id;
	public	int	kind;
	public	int	drop;
	public	int	steal;
	public	int	@file;
	public	float	delay;
	public	float	next;
	public	int	anm;
	public	int	anm_p;
	public	EneAL	ai;
	public	GameObject	s;
	public	GameObject	go;
	public	BPara()
	{
		r = new int[16];
		rl = new int[7];
		st = new int[22];
		stt = new int[22];
		abl = new int[32];
		int n;
		nm = string.Empty;
		for (n = 0; n < r.Length; n++)
			r[n] = 100;
		r[5] = -100;
		for (n = 0; n < rl.Length; n++)
			rl[n] = 5;
		rpo = 8;
		for (n = 0; n < abl.Length; n++)
			abl[n] = -1;
		id = drop = steal = -1;
		ai = null;
		s = null;
	}
	/// <summary>
	/// Adds buff 6 as a percentage of atk while it is active, and, when chkWeak holds, the type-26
	/// ability sum as a further percentage. atk 200 with buff 10 and bonus 20 gives 200 + 20 + 40 =
	/// 260. Both percentages apply to the base, not to each other.
	/// </summary>
	public virtual	int	getAtk()
	{
		var a = atk;
		if (getBuft(6) > 0) a += atk * getBuf(6) / 100;
		if (chkWeak()) a += atk * getAblA(26) / 100;
		return a;
	}
	public virtual	int	getMag()
	{
		var a = mag;
		if (getBuft(7) > 0) a += mag * getBuf(7) / 100;
		if (chkWeak()) a += mag * getAblA(26) / 100;
		return a;
	}
	public virtual	int	getSpd()
	{
		var a = spd;
		if (getBuft(8) > 0) a += spd * getBuf(8) / 100;
		return a;
	}
	/// <summary>
	/// cri, hit and avd add buff and ability values as flat points rather than as percentages of
	/// the base.
	/// </summary>
	public virtual	int	getCri()
	{
		var a = cri;
		if (getBuft(9) > 0) a += getBuf(9);
		if (chkWeak()) a += getAblA(27);
		return a;
	}
	public virtual	int	getHit()
	{
		var a = hit;
		if (getBuft(10) > 0) a += getBuf(10);
		return a;
	}
	public virtual	int	getAvd()
	{
		var a = avd;
		if (getBuft(11) > 0) a += getBuf(11);
		if (chkWeak()) a += getAblA(28);
		return a;
	}
	/// <summary>
	/// Lowers cost m by the summed percentage of type-38 abilities: m 30 with 20 gives 30 - 6 = 24.
	/// Integer division rounds the reduction down.
	/// </summary>
	public virtual	int	getSklMp(int m)
	{
		m -= m * getAblA(38) / 100;
		return m;
	}
	/// <summary>
	/// True when hp is above n percent of mhp in integer percent, so hp 49 of 100 with n 49 gives
	/// false.
	/// </summary>
	public virtual	bool	getHpPar(int n) {return (hp * 100 / mhp) > n;	}
	/// <summary>
	/// A negative tn is a clear request: v 2 clears buff tp, v 1 clears it only while it is
	/// positive and v -1 only while it is negative; the call returns true either way. For tp 0-5
	/// the chance is r[tp+7] scaled by par percent, and the duration comes from rl[tp] instead of
	/// tn. Other types roll against r[13] and keep tn. A failed roll against Master.rnd(99) returns
	/// false and leaves the buff unchanged, and par of 0 or less skips the roll.
	/// </summary>
	public virtual	bool	setBuf(int tp, int v, int tn, int par)
	{
		int n;
		if (tn < 0)
		{
			if (v == 2 || (v == 1 && st[tp] > 0) || (v == -1 && st[tp] < 0))
				resetBuf(tp);
			return true;
		}
		if ((1 << (tp & 31) & 63) != 0)
		{
			if (par > 0)
			{
				n = r[tp + 7];
				if (Master.rnd(99) >= n * par / 100) return false;
			}
			tn = rl[tp];
		}
		else if (par > 0)
		{
			n = r[13];
			if (Master.rnd(99) >= n * par / 100) return false;
		}
		st[tp] = v;
		stt[tp] = tn;
		return true;
	}
	public virtual	void	resetBuf(int tp)
	{
		st[tp] = stt[tp] = 0;
	}
	public virtual	void	resetBuf()
	{
		for (int i = 0; i < 22; i++) st[i] = stt[i] = 0;
	}
	public virtual	int	getBuf(int tp)	{	return st[tp];	}
	public virtual	int	getBuft(int tp)	{	return stt[tp];	}
	/// <summary>
	/// Counts down every active buff and clears both value and count when it reaches zero. Types
	/// whose bit is set in 0x382020 (5, 13, 19, 20 and 21) are skipped and keep their counts.
	/// </summary>
	public virtual	void	BufTurnProc()
	{
		int n;
		for (n = 0; n < 22; n++)
		{
			if ((1 << n & 0x382020) != 0) continue;
			if (stt[n] == 0) continue;
			if (--stt[n] <= 0)	st[n] = stt[n] = 0;
		}
	}
	/// <summary>
	/// True when any non-empty abl entry refers to a Master.m_nAbl record of type tp.
	/// </summary>
	public virtual	bool	chkAbl(int tp)
	{
		int n;
		for (n = 0; n < abl.Length; n++)
			if (abl[n] >= 0 && Master.m_nAbl[abl[n]].tp == tp)	return	true;
		return	false;
	}
	public virtual	int	getAblA(int tp)	{	return getAblA(tp, 0);	}
	public virtual	float	getAblX(int tp)	{	return getAblX(tp, 0);	}
	public virtual	int	getAblM(int tp)	{	return getAblM(tp, 0);	}
	public virtual	int	getAblT(int tp)	{	return getAblT(tp, 0);	}
	/// <summary>
	/// Sums field v of every matching ability, so two type-26 abilities with 10 and 15 give 25.
	/// </summary>
	public virtual	int	getAblA(int tp, int v)
	{
		int n;
		var z = 0;
		for (n = 0; n < abl.Length; n++)
			if (abl[n] >= 0 && Master.m_nAbl[abl[n]].tp == tp)	z += Master.m_nAbl[abl[n]].v[v];
		return z;
	}
	/// <summary>
	/// Compounds the matching values as percentages and returns the combined percent. 10 and 20
	/// give 1.1 * 1.2 = 1.32, reported as about 32 after float rounding, and no match gives 0.
	/// </summary>
	public virtual	float	getAblX(int tp, int v)
	{
		int n;
		float z = 1f;
		for (n = 0; n < abl.Length; n++)
			if (abl[n] >= 0 && Master.m_nAbl[abl[n]].tp == tp)
				z *= Master.m_nAbl[abl[n]].v[v] / 100f + 1f;
		return z * 100 - 100;
	}
	/// <summary>
	/// Multiplies the matching values as fractions of each other and returns the product in
	/// percent, floored. 50 and 80 give 0.5 * 0.8 = 0.4, so 40. With no match z stays 1, so the
	/// result is 100.
	/// </summary>
	public virtual	int	getAblM(int tp, int v)
	{
		int n;
		float z = 1f;
		for (n = 0; n < abl.Length; n++)
			if (abl[n] >= 0 && Master.m_nAbl[abl[n]].tp == tp)
				z = Master.m_nAbl[abl[n]].v[v] * z / 100;
		return Mathf.FloorToInt(z * 100);
	}
	/// <summary>
	/// Takes field v from the matching ability with the highest p, keeping the first found on ties.
	/// Abilities with p of 0 or less never qualify, so the result is 0 when none do.
	/// </summary>
	public virtual	int	getAblT(int tp, int v)
	{
		int n;
		var z = 0;
		var p = 0;
		for (n = 0; n < abl.Length; n++)
			if (abl[n] >= 0 && Master.m_nAbl[abl[n]].tp == tp && Master.m_nAbl[abl[n]].p > p)
			{
				z = Master.m_nAbl[abl[n]].v[v];
				p = Master.m_nAbl[abl[n]].p;
			}	
		return	z;
	}
	/// <summary>
	/// Weak means hp below 25 percent of mhp in integer percent, so 24 of 100 qualifies and 25 does
	/// not.
	/// </summary>
	public virtual	bool	chkWeak()		{	return (hp * 100 / mhp) < 25;	}
	/// <summary>
	/// Forwards to s by SendMessage and does nothing while s is null; DontRequireReceiver keeps a
	/// missing handler from logging an error.
	/// </summary>
	public virtual	void	anm_atk(int v)
	{
		if (s != null) s.SendMessage("atk", v, SendMessageOptions.DontRequireReceiver);
	}
	public virtual	void	anm_hit()
	{
		if (s != null) s.SendMessage("hit", SendMessageOptions.DontRequireReceiver);
	}
	public virtual	void	anm_dst()
	{
		if (s != null) s.SendMessage("dst", SendMessageOptions.DontRequireReceiver);
	}
}

[System.Serializable]
public class BCmd
{
	public	int	user;
	public	int	type;
	public	int	kind;
	public	int	tgt;
	public	int	etc;
	public	int	exe;
	public	SPara	skl;
	
	public	BCmd()	{	init();	}
	/// <summary>
	/// Resets first so skl is a new SPara, then copies the fields. When b.skl is null, setskl
	/// returns early and the reset defaults remain.
	/// </summary>
	public virtual	void	copy(BCmd b)
	{
		init();
		user = b.user;
		type = b.type;
		kind = b.kind;
		tgt = b.tgt;
		etc = b.etc;
		exe = b.exe;
		setskl(b.skl);
	}
	public virtual	void	init()
	{
		user = -1;
		type = 0;
		kind = -1;
		tgt = -1;
		etc = 0;
		exe = 0;
		skl = new SPara();
	}
	/// <summary>
	/// Copies every SPara field by value into the existing skl, including element-wise copies of
	/// elm, stat, se and se_t, so later changes to the source do not affect this command. A null
	/// source leaves skl untouched.
	/// </summary>
	public virtual	void	setskl(SPara sp)
	{
		if (sp == null) return;
		int n;
		skl.nm = sp.nm;
		skl.exp = sp.exp;
		skl.ico = sp.ico;
		skl.mp = sp.mp;
		skl.sp = sp.sp;
		skl.delay = sp.delay;
		skl.rng = sp.rng;
		skl.@base = sp.@base;
		skl.pow = sp.pow;
		for (n = 0; n < 6; n++) skl.elm[n] = sp.elm[n];
		skl.hit = sp.hit;
		skl.cri = sp.cri;
		skl.to = sp.to;
		skl.drain = sp.drain;
		skl.etc = sp.etc;
		skl.wait = sp.wait;
		for (n = 0; n < 22; n++) skl.stat[n] = sp.stat[n];
		skl.sort = sp.sort;
		skl.seal = sp.seal;
		skl.no_d = sp.no_d;
		skl.no_a = sp.no_a;
		skl.rev = sp.rev;
		skl.no_h = sp.no_h;
		skl.type = sp.type;
		skl.us = sp.us;
		skl.act = sp.act;
		skl.eff = sp.eff;
		skl.eff_p = sp.eff_p;
		skl.dmg_t = sp.dmg_t;
		for (n = 0; n < 3; n++)
		{
			skl.se[n] = sp.se[n];
			skl.se_t[n] = sp.se_t[n];
		}
	}
}

[System.Serializable]
public class BNum
{
	public int c;
	public float x;
	public float y;
	public int t;
	public int v;
	public	BNum()
	{
	}
	/// <summary>
	/// c is stored negated so the caller's value acts as a delay: with c 10 the counter starts at
	/// -10, and proc first returns true on its 41st call, when it passes 30. A negative v is
	/// clamped to 0.
	/// </summary>
	public virtual	void	init(float x, float y, int t, int v, int c)
	{
		this.c = -c;
		this.x = x;
		this.y = y;
		this.t = t;
		if (v < 0) v = 0;
		this.v = v;
	}
	public virtual	bool	proc() { return ++c > 30; }
}
