using UnityEngine;

public partial class Master:MonoBehaviour {
	public virtual int fxbILoad(byte[] d, int idx, int[] r) {
		int	v = 0;
		int	l = 0;
		byte	c = 0;
		
		for (;;) {
			c = d[idx + (l++)];
			
			if ((c & 0x80) == 0) {			// 最終バイトか？
				v <<= 6;
				v |= (c & 0x3f);
				if ((c & 0x40) != 0) v ^= (-1);		// 符号処理
				break;			// ループ脱出
			}
			v <<= 7;
			v |= (c & 0x7f);
			if (l >= 5) break;
		}
		if (r != null) r[0] = v;
		return l;
	}
	public virtual int readTblLen(byte[] d, int idx) {return readTblLen(d, idx, 2);}
	public virtual int readTblLen(byte[] d, int idx, int l) {
		int	v = 0;
		int	i = 0;
		
		v = 0;
		for (i = 0; i < l; i ++) v = (v << 8) | (d[idx + i] & 0xff);
		return v;
	}
	public virtual int readTblList(byte[] d, int idx, int def) {
		int		v = readTblLen(d, idx);
		return (v == 0x8000) ? def : v;
	}
	public virtual void PayProc() {
		int	i;
		int	a;
		int	n;
		PPara	p = null;
		
		if ((m_nEvent & ~0xf0000000) != 0x00080101) TsqrProc();					// タッチ入力チェック
		if ((m_nEvent & ~0x000000ff & ~0xf0000000) == 0x00080000) {
			if (!m_nOpt.pays) {
				if ((kes & 0x10) != 0 || cBtn0(0))					// 何か押したら処理開始
				{
					playSE(0);
					m_nOpt.pays = true;
					m_nOpt.Save();
				}
			}
			else {
				if ((kes & 0x10020) != 0)
				{
					playSE(1);
					m_nEvent = 0x10040000;
					setWML(5, false);
					resetRLF(23);
					setRLF(21);
					setRLF(6);
					for (a = 0; a < 3 * 10; a ++) setRLF(169 + a);
					setRLF(17);
					setRLF(18);
					readRLF();
				}
				else if ((kes & 0x10) != 0 || cBtn4(m_nCursor[0].y))				// 何か押したら処理開始
				{
					playSE(0);
					m_nCursor[5].etc = m_nEvent = 0x10080100;
					m_nCursor[0].etc = 0x00030800;
					m_nCursor[1].x =   m_nOpt.file;
					m_nCursor[1].mx =   4;
					m_nCursor[1].etc =   2;
					m_nCursor[3].etc = m_nCursor[0].y;
				}
				else if ((ker & 0x3) != 0)
				{
					playSE(2);
					m_nCursor[0].y = (m_nCursor[0].y + ((ker & 0x2) == 0 ? m_nCursor[0].my - 1 : 1)) % m_nCursor[0].my;
				}else			// メインメニュー
				{
					for (i = 0; i < m_nCursor[0].my; i ++)
					{
						if (i != m_nCursor[0].y && cBtn2(i))
						{
							playSE(2);
							m_nCursor[0].y = i;
							break;
						}
					}
				}
			}
		}else if ((m_nEvent & ~0x000000ff & ~0xf0000000) == 0x00080100) {	// ショップメニュー
			if ((m_nEvent & ~0xf0000000) == 0x00080100) {
				if ((kes & 0x10) != 0 || cBtn0(0))					// 何か押したら処理開始
				{
					playSE(0);
					m_nEvent = 0x00080101;
				}
			}
			else if ((m_nEvent & ~0xf0000000) == 0x00080101) {
				a = 0;	
				if (m_nCursor[0].etc == 0x00030800 && (kes & 0x10020) != 0) {
					playSE(1);
					if (m_nCursor[3].etc < 4)
						m_nEvent = 0x10080000;
					else {
						m_nEvent = 0x10080400;
						m_nCursor[4].my = 1;
						m_nCursor[4].etc = (wws_present == 0) ? 0 : 1;
					}

					a = 1;
				}
					
				if (m_nCursor[0].etc == 0x00030802) {
					if (kes != 0 || cBtn0(0))
					{
						if (m_nCursor[3].etc == 0)
						{
							playSE(0);
							m_nCursor[3].y = m_nCursor[3].x = 0;
							for (m_nCursor[3].my = 0; m_nCursor[3].my < TSQR_MAX; m_nCursor[3].my ++)
								if (m_nPay[m_nCursor[3].my] == null || m_nPay[m_nCursor[3].my].tp < 0)	break;
							m_nCursor[3].mx = m_nCursor[3].my - 4 + 1;
							if (m_nCursor[3].mx < 1) m_nCursor[3].mx = 1;

							m_nCursor[4].y = 0;
							m_nEvent = 0x00080200;
						}
						else if (m_nCursor[3].etc == 1)
						{
							playSE(0);
							m_nEvent = 0x00080300;
							m_nCursor[4].x = 0;
							m_nCursor[4].mx = 4;
							Bil.getItem();				// 商品データ取得
							m_nEffTime = 30000 / 1000;
						}
						else if (m_nCursor[3].etc == 2)
						{
							playSE(0);
							m_nEvent = 0x00080302;
							m_nCursor[4].x = -1;
							m_nAdjustTime = 0;
						}
						else if (m_nCursor[3].etc == 3)
						{
							playSE(0);
							m_nEvent = 0x10080400;
							m_nCursor[4].my = 0;
							m_nCursor[4].etc = (wws_present == 0) ? 0 : 1;
						}else {
							ga_Send(ga_id[6]);						// ショップメニュー観戦（レビュー）

							jumpReview();
							m_nEvent = 0x00080102;
						}
						
						a = 1;
					}
				}
				if (a == 0) {
					m_nEvent = m_nCursor[0].etc;		// 再開
					MenuProc();
					m_nCursor[0].etc = m_nEvent;
					m_nEvent = 0x00080101;				// メインパートに戻る
				}
			}
		}
		else if ((m_nEvent & ~0xf0000000) == 0x00080200) {
			if ((kes & 0x10020) != 0) {
				playSE(1);
				
				if (m_nCursor[4].y == 0)  m_nEvent = 0x10080000;
				else {					
					m_nEvent = 0x00080203;
					m_nCursor[4].x = 0;
					m_nCursor[4].y = 0;
				}
			}
			else if ((kes & 0x10) != 0 || cBtn4(m_nCursor[3].y - m_nCursor[3].x))	// 何か押したら処理開始
			{
				p = m_nPay[m_nCursor[3].y];
				if (p.ul >= 0 && (wws_merchandise & (1 << (p.ul & 0x1f))) != 0){
					m_nCursor[4].mx = 3;
					
					m_nEvent = 0x00080202;
				}
				else if (iCurrent_Point < p.p)
				{
					m_nCursor[4].mx = 1;
					
					m_nEvent = 0x00080202;
				}
				else if (p.item >= 0)
				{
					n = m_nItemHave[p.item];
					for (a = 0; a < 6; a ++)
					{
						if (m_nChara[a] == null) continue;
						for (i = 0; i < 10; i ++)
						{
							if (m_nChara[a].wslot[i] == p.item) n ++;
						}
						if (m_nChara[a].acc0 == p.item) n ++;
						if (m_nChara[a].acc1 == p.item) n ++;
					}
					if (n + p.num > p.max)
					{
						m_nCursor[4].mx = 2;
						
						m_nEvent = 0x00080202;
					}
				}else if (p.mny > 0) {
					if (m_nMoney > (999999 - p.mny)){
						m_nCursor[4].mx = 4;
						m_nEvent = 0x00080202;
					}
				}
				
				if (m_nEvent != 0x00080202)
				{
					playSE(0);
					m_nCursor[4].x = 0;
					m_nEvent = 0x00080201;
					
				}
				else playSE(1);
			}
			else if ((ker & 0xf) != 0)
			{
				playSE(2);
				ListCursorProc(3, 4);
			}else ListTouchProc(3, 4, 194);
		}else if ((m_nEvent & ~0xf0000000) == 0x00080201) {	// 決済確認
			if ((kes & 0x10030) != 0 || cBtn4(m_nCursor[4].x))		// 何か押したら処理開始					
			{
				if ((kes & 0x10020) != 0) playSE(1);
				else playSE(0);
				if ((kes & 0x10020) != 0 || m_nCursor[4].x == 0)
				{
					m_nEvent = 0x00080200;
				}
				else
				{
					p = m_nPay[m_nCursor[3].y];
					iCurrent_Point -= p.p;
					
					if (p.ul >= 0) wws_merchandise |= (1 << (p.ul & 0x1f));
					else if (p.item >= 0) m_nItemHave[p.item] += p.num;
					else if (p.mny > 0) m_nMoney += p.mny;
					
					chkTitGet(19);							// アイテム購入で獲得称号の判定
					
					// アイテム購入したID
					if (p.id >= 0) ga_Send(ga_id[0] + ga_id[39 + p.id]);
					
					
					m_nCursor[4].mx = 0;
					m_nCursor[4].y = 1;
					m_nEvent = 0x00080202;
				}
			}
			else if ((ker & 0xc) != 0 || cBtn2(m_nCursor[4].x ^ 1))	// タッチ時
			{
				playSE(2);
				m_nCursor[4].x = m_nCursor[4].x ^ 1;
			}
		}
		else if ((m_nEvent & ~0xf0000000) == 0x00080202)
		{
			if ((kes & 0x10) != 0 || cBtn0(0))		// 何か押したら処理開始
			{
				playSE(0);
				m_nEvent = 0x00080200;
			}
		}
		else if ((m_nEvent & ~0xf0000000) == 0x00080203) {
			if (m_nCursor[4].y == 0) {
				if ((kes & 0x10) != 0 || cBtn4(m_nCursor[4].x))		// 何か押したら処理開始
				{
					playSE(0);
					if (m_nCursor[4].x == 0)
					{
						m_nEvent = 0x00080204;
						m_nAdjustTime = 0;
					}
					else m_nCursor[4].y = 1;
				}
				else if ((ker & 0xc) != 0 || cBtn2(m_nCursor[4].x ^ 1))	// タッチ時
				{
					playSE(2);
					m_nCursor[4].x =  m_nCursor[4].x ^ 1;
				}
			}else if(m_nCursor[4].y == 1){
				setULMap();								//			開放アイテムの記録
				datSave(m_nOpt.file);					//データセーブ
				datSave(3);
				save_CP();
				saveRecPRIRITEC("PRIRITEC_ME", wws_merchandise);		//商品をセーブ
				m_nCursor[4].y = 2;
				
			}else if(m_nCursor[4].y == 2) {
				
				if ((kes & 0x10) != 0 || cBtn0(0))		// 何か押したら処理開始
				{
					playSE(0);
					m_nEvent = 0x10080000;						//　戻る
				}
			}
				
		}else if ((m_nEvent & ~0xf0000000) == 0x00080204) {
			m_nAdjustTime ++;
			if (m_nAdjustTime >= 12) {
				load_CP();
				wws_merchandise = loadRecPRIRITEC("PRIRITEC_ME");	// 購入済商品ロード
				datLoad(m_nOpt.file);
				resetRLF();
				if ((m_nCursor[5].etc & ~0x0000ffff & ~0xf0000000) == 0x00020000) {
					m_nAdjustTime = 0;
					m_nEvent = 0x20020000;
					setRLF(24);
				}else if ((m_nCursor[5].etc & ~0x0000ffff & ~0xf0000000) == 0x00040000) {
					m_nEvent = 0x10040000;
					setWML(5, true);
					setRLF(21);
					setRLF(6);
					for (a = 0; a < 3 * 10; a ++) setRLF(169 + a);
					setRLF(17);
					setRLF(18);
				}else if ((m_nCursor[5].etc & ~0x0000ffff & ~0xf0000000) == 0x00050000) {
					m_nEvent = 0x10050000;
					setRLF(29);
				}
				if (m_byMsgBack >= 0) setRLF(39 + m_byMsgBack);
				readRLF();
				PViewPar = 0;
				
				cmr.camera.enabled = true;
				if (plr_v != null) plr_v.camera.enabled =true;
				
				
				beginScrE(3);
				
				readScrE();
			}
		}
		else if ((m_nEvent & ~0xf0000000) == 0x00080300) {			// 決済中演出パート
			if (Bil.stat == 0) {
				m_nEffTime = (float)(m_nEffTime - m_deltaTime);
				if (m_nEffTime <= 0) Bil.stat = -1;				// 時間切れ
			}
			if (Bil.stat > 0)		// 決済成功
			{
				m_nEvent = 0x00080301;
			}
			else if (Bil.stat < 0)	// 決済失敗
			{
				m_nEvent = 0x00080302;
				Bil.err = "SUSPENSION";
				m_nCursor[4].my = Bil.stat;	//		エラー発生
				if (m_nCursor[4].my < 0) m_nCursor[4].my = 0x100 | Bil.getPayErr();
				m_nAdjustTime = 0x13;
			}
		}else if ((m_nEvent & ~0xf0000000) == 0x00080301) {
			if ((kes & 0x10020) != 0) {			// バック
				playSE(1);
				m_nEvent = 0x10080000;
			}
			else if((kes & 0x10) != 0 || cBtn4(m_nCursor[4].x)) {
				if (PayPointList[(m_nCursor[4].x)] <= (13000 - iCurrent_Point)) {
					playSE(0);
					m_nEvent = 0x00080302;						// マーケット起動
					m_nAdjustTime = 0;
				}
				else playSE(1);
			}else if((ker & 0x3) != 0)		// タッチ時
			{
				playSE(2);
				m_nCursor[4].x = (m_nCursor[4].x + ((ker & 0x2) == 0 ? m_nCursor[4].mx - 1 : 1)) % m_nCursor[4].mx;
			}
			else if (cBtn4(49)) Bil.show_acst();
			else
			{
				for (i = 0; i < m_nCursor[4].mx; i ++)
				{
					if (i != m_nCursor[4].x && cBtn2(i))
					{
						playSE(2);
						m_nCursor[4].x = i;
					}
				}
			}
		}
		else if ((m_nEvent & ~0xf0000000) == 0x00080302) {
			m_nAdjustTime ++;
			if (m_nAdjustTime == 1)
			{
				Bil.purchase(m_nCursor[4].x);
				m_nEffTime = 300000 / 1000;
				m_nCursor[4].y = 0;
			}
			else if (Bil.stat == 0)
			{
				m_nEffTime = (float)(m_nEffTime - m_deltaTime);
				if (m_nEffTime <= 0)
				{
					Bil.stat = -1;				// 時間切れ
					Bil.err = "TIMEOUT";
				}
			}
			
			if (m_nAdjustTime == 0x02 * 4 + 0x02)		// 購入結果
			{
				if (Bil.stat == 0)
				{
					m_nCursor[4].y ++;
					m_nAdjustTime -= 4;
					return;
				}
				m_nCursor[4].my = 0;
				m_nCursor[4].y = Bil.pay;
				Bil.pay = 0;
				if (m_nCursor[4].y >= 0)					// 決済成功なら
				{
					if (int.MaxValue - iCurrent_Point < m_nCursor[4].y) iCurrent_Point = int.MaxValue;
					else iCurrent_Point += m_nCursor[4].y;
					save_CP();
				}
				m_nCursor[4].my = Bil.stat;
				if (m_nCursor[4].my < 0) m_nCursor[4].my = 0x100 | Bil.getPayErr();	//エラー発生
			}
			
			if (m_nAdjustTime == 0x02 * 4 + 0x02 + 0x0a)
			{
				m_nAdjustTime --;
				if ((kes & 0x10) != 0 || cBtn0(0))					// 何か押したら処理開始
				{
					playSE(0);
					m_nAdjustTime ++;
				}
			}
			if (m_nAdjustTime >= 30)				// 終了
			{
				m_nEvent = 0x10080000;
			}
			
		}else if ((m_nEvent & ~0x000000ff & ~0xf0000000) == 0x00080400)
		{
			if ((kes & 0x10) != 0 || cBtn4(0))
			{
				if (m_nCursor[4].my == 0)
				{
					ga_Send(ga_id[5]);
					jumpReview();
					m_nEvent ++;
				}
				else
				{
					playSE(0);
					m_nEvent = 0x00080101;
					m_nCursor[5].etc = 0x10050000;
					m_nCursor[0].etc = 0x00030800;
					m_nCursor[1].x = m_nOpt.file;
					m_nCursor[1].mx = 4;
					m_nCursor[1].etc = 2;
					m_nCursor[3].etc = 4;
				}
			}
			else if ((kes & 0x10020) != 0 || (m_nEvent & 0xff) != 0)
			{
				if ((kes & 0x10020) != 0) playSE(1);
				m_nEvent = 0x10080000;
			}
		}
	}
	public virtual void jumpReview() {
#if UNITY_ANDROID
		AndroidJavaClass  jc = null;
		jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if (jc != null) {
			AndroidJavaObject  currentActivity      = jc.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject  currentApplication   = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
			string            applicationName       = currentApplication.Call<string>("getPackageName");
			Bil.jumpWeb("market://details?id=" + applicationName);
			if (wws_present == 0) saveRecPRIRITEC("PRIRITEC_PR", wws_present += 1);	
		}
		#endif
	}										// promotion rev click

	// Resources/tbl_en|tbl_ja: the tables below in this order (format in Resources/README.md).
	public virtual void loadTable() {
		byte[]	d = getResBytes((Lang == 0) ? "tbl_en" : "tbl_ja");
		int	p = 0;
		object[]	t = {m_nCharaIni, m_nChara, m_nItem, m_nEq, m_nJem, m_nAbl, m_nTit, m_nWMP, m_nSkl, m_nEne, m_nEneAi, m_nEneTblE, m_nEneTblR, m_nShopTbl,
			m_nTrg, m_nPay, m_nPayUL, m_nOrbPres, m_nTrialPres, m_nSub, m_nStory, m_nEx, m_stNameList, m_stHelpIdx, m_stHelpIdt, m_stHelp, m_nHelpIdt};
		
		foreach (System.Array a in t) rdTbl(d, ref p, a);
	}
	// u16 count, then per entry u16 length and the value; an empty entry, and those past the count, stay as they are.
	public virtual void rdTbl(byte[] d, ref int p, System.Array a) {
		int	n = readTblLen(d, p);
		int	i, e;
		
		for (i = 0, p += 2; i < n; i ++, p = e) {
			e = p + 2 + readTblLen(d, p);
			p += 2;
			if (e > p) a.SetValue(rdTblV(d, ref p, a.GetType().GetElementType(), a.GetValue(i), e), i);
		}
	}
	// IntA: u16 values to the end (0x8000 = -1). Object: its public fields in declaration order until e; the rest
	// keep their defaults. Number/bool: varint. String: varint length + UTF-8. Array: varint count + elements.
	public virtual object rdTblV(byte[] d, ref int p, System.Type t, object o, int e) {
		int[]	r = new int[1];
		int	i;
		
		if (t == typeof(IntA)) {
			IntA	a = new IntA((e - p) / 2);
			for (i = 0; p < e; i ++, p += 2) a.Set(i, readTblList(d, p, -1));
			return a;
		}
		if (!t.IsPrimitive && !t.IsArray && t != typeof(string)) {
			if (o == null) o = System.Activator.CreateInstance(t);
			foreach (System.Reflection.FieldInfo f in t.GetFields())
				if (!f.IsStatic && p < e) f.SetValue(o, rdTblV(d, ref p, f.FieldType, f.GetValue(o), e));
			return o;
		}
		p += fxbILoad(d, p, r);
		if (t == typeof(string)) {
			o = System.Text.Encoding.UTF8.GetString(d, p, r[0]);
			p += r[0];
			return o;
		}
		if (t.IsArray) {
			System.Array	a = (o as System.Array) ?? System.Array.CreateInstance(t.GetElementType(), r[0]);
			for (i = 0; i < r[0]; i ++) a.SetValue(rdTblV(d, ref p, t.GetElementType(), a.GetValue(i), e), i);
			return a;
		}
		return System.Convert.ChangeType(r[0], t);
	}
	// Resources/map and evt_en|evt_ja: u16 N, N x u24 entry offsets, u24 L, L code bytes, then (event file) u16 M and
	// M messages for "\N" text: u16 number, u16 length, UTF-8.
	public virtual void loadScrData() {
		byte[]	d = null;
		int	i, k, n, l, p = 0;
		
		for (k = 0; k < 2; k ++) {
			d = getResBytes((k == 0) ? "map" : (Lang == 0) ? "evt_en" : "evt_ja");
			n = readTblLen(d, 0);
			m_nScriptEntry[k] = new IntA(n);
			for (i = 0; i < n; i ++) m_nScriptEntry[k].Set(i, readTblLen(d, 2 + i * 3, 3));
			p = 2 + n * 3;
			l = readTblLen(d, p, 3);
			m_byScriptData[k] = new ByteA(l);
			System.Array.Copy(d, p + 3, m_byScriptData[k].d, 0, l);
			p += 3 + l;
		}
		MsgBufMax = readTblLen(d, p);
		MsgBufIdx = new int[MsgBufMax];
		MsgBuf = new string[MsgBufMax];
		for (i = 0, p += 2; i < MsgBufMax; i ++, p += 4 + l) {
			MsgBufIdx[i] = readTblLen(d, p);
			l = readTblLen(d, p + 2);
			MsgBuf[i] = System.Text.Encoding.UTF8.GetString(d, p + 4, l);
		}
	}
	public virtual string rs(int n) {
		return (Lang != 0) ? rstr_ja.__rstr__[n] : rstr_en.__rstr__[n];
	}
	public virtual void drawPay() {
		int	i;
		int	e = m_nEvent & 0x0fffffff;
		PPara	p = null;
		
		if (e == 0x00080101) {							// セーブ画面
			m_nEvent = m_nCursor[0].etc;
			drawMenu();
			m_nEvent = e;
			return;
		}
		drawTex(30, 600, 0, Screen.width * 720 / SCR_SCL, 720, 4);
		drawTsqr();
		fRect(-OFFSET_X * 720 / SCR_SCL, 669, Screen.width * 720 / SCR_SCL, 51, new Color(0, 0, 0));
		if ((e & ~0xff) == 0x00080000) {
			if (!m_nOpt.pays) {							// 初回の案内
				drawCmnt(rs(173), 600, 360);
				setBtn();
				return;
			}
			drawSel(iCurrent_Point + PAY_STR, m_nCursor[0].y, rs(174), rs(175), rs(176), rs(177));
			ComR(Cesc);
		}
		else if (e == 0x00080100) {
			drawCmnt(rs(178), 600, 360);
			setBtn();
		}
		else if ((e & ~0xff) == 0x00080200) {			// 交換リスト
			drawMat(-OFFSET_X * 720 / SCR_SCL, 50, 392 - -OFFSET_X * 720 / SCR_SCL, 72, new Color(1, 1, 1, 129.0f / 1000));
			drawStr(rs(174), 136, 34, 8, new Color(1, 1, 1), new Color(0, 0, 0, 0.5f));
			drawStr(iCurrent_Point + PAY_STR, 367, 66, 9, new Color(1, 1, 1), new Color(0, 0, 0, 0.5f));
			for (i = 0; i < 4 && m_nCursor[3].x + i < m_nCursor[3].my; i ++) {
				p = m_nPay[m_nCursor[3].x + i];
				fRect(300, 150 + i * 48.5f, 600, 46, new Color(1, 1, 1, (m_nCursor[3].y - m_nCursor[3].x == i) ? 0.6f - Time.time % 1.0f * 0.5f : 0.3f));
				drawStr(p.nm, 320, 173 + i * 48.5f, 8, new Color(1, 1, 1), new Color(0, 0, 0, 0.5f), 400);
				drawStr(p.p + PAY_STR, 880, 173 + i * 48.5f, 9, new Color(1, 1, 1), new Color(0, 0, 0, 0.5f));
				setBtn(i, 300, 150 + i * 48.5f, 600, 46, 0);
			}
			drawVScrBar(925, 150, 194, 3, 4);
			setTxtSize(TXT_SIZE * 11 / 18);
			drawStr(m_nPay[m_nCursor[3].y].exp, 172, 695, 8, 856);
			setTxtSize(TXT_SIZE);
			p = m_nPay[m_nCursor[3].y];
			if (e == 0x00080201) drawYN(p.nm + "#n" + p.p + PAY_STR + "#n" + rs(179), m_nCursor[4].x);
			else if (e == 0x00080202) {
				drawCmnt(rs(180 + m_nCursor[4].mx), 600, 360);
				setBtn();
			}
			else if (e == 0x00080203) {
				if (m_nCursor[4].y == 0) drawYN(rs(185), m_nCursor[4].x);
				else if (m_nCursor[4].y == 2) {
					drawCmnt(rs(186), 600, 360);
					setBtn();
				}
			}
			else if (e == 0x00080204) fRect(new Color(0, 0, 0, m_nAdjustTime / 12.0f));
			else ComR(Cesc);
		}
		else if (e == 0x00080300) {						// 接続中
			drawCmnt(rs(187), 600, 360, false);
			drawTexEx(3, 600, 480, 40, 40, 71, 71, 2, 2, new Vector2(1, 1), Time.time * 360);
		}
		else if (e == 0x00080301) {						// ポイント購入
			drawSel(rs(188) + "  " + iCurrent_Point + PAY_STR, m_nCursor[4].x, PayPointList[0] + PAY_STR + "  " + PayPointDol[0], PayPointList[1] + PAY_STR + "  " + PayPointDol[1], PayPointList[2] + PAY_STR + "  " + PayPointDol[2], PayPointList[3] + PAY_STR + "  " + PayPointDol[3]);
			for (i = 0; i < 4; i ++)
				if (PayPointList[i] > 13000 - iCurrent_Point) fRect(467 + (i & 1) * 266 - 131, 291 + (i >> 1) * 130 - 63, 262, 126, new Color(0, 0, 0, 0.5f));
			drawStr(rs(189), 600, 600, 12, new Color(0.6f, 0.8f, 1), new Color(0, 0, 0, 0.5f));
			setBtn(49, 600, 600, 400, 50, 12);
			ComR(Cesc);
		}
		else if (e == 0x00080302) {						// 購入結果
			if (m_nAdjustTime < 10) {
				drawCmnt(rs((m_nCursor[4].x < 0) ? 191 : 190), 600, 360, false);
				drawTexEx(3, 600, 480, 40, 40, 71, 71, 2, 2, new Vector2(1, 1), Time.time * 360);
			}
			else {
				if ((m_nCursor[4].my & 0x100) != 0) drawCmnt(rs(193) + " " + (m_nCursor[4].my & 0xff) + "  " + Bil.err, 600, 360, m_nAdjustTime < 20);
				else drawCmnt(rs(192) + "  +" + m_nCursor[4].y + PAY_STR, 600, 360, m_nAdjustTime < 20);
				if (m_nAdjustTime < 20) setBtn();
				else fRect(new Color(0, 0, 0, (m_nAdjustTime - 20) / 10.0f));
			}
		}
		else if ((e & ~0xff) == 0x00080400) {			// レビュー特典
			drawCmnt(rs(194 + m_nCursor[4].etc), 600, 300, false);
			drawTex(16, 600, 520, 12, 1, 200, 262, 126);
			setBtn(0, 600, 520, 262, 126, 12);
			drawStr(rs(196), 600, 520, 12, new Color(1, 1, 1), new Color(0, 0, 0), 240);
			ComR(Cesc);
		}
	}
}
