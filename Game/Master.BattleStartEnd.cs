using UnityEngine;

public partial class Master : MonoBehaviour {

	// レベルアップ
	public virtual void LvUpProc(int m,int t) {
		int a;
		int b;
		int c;
		int d;
		float e;
		CPara f=null;
		if(t==0) {

			// mx remembers the previous step's t; it is reset here so the first step starts from
			// zero progress.
			m_nCursor[0].mx=0;
			// 経験値処理開始時に状態表示ﾞﾃﾞｰﾀのﾊﾞｯﾌｧを作成
			for(a=0;a<6;a++) if(ResBuf[a]==null) ResBuf[a]=new RBuf();
			// 後列キャラ数取得
			b=c=0;
			// c counts party members in the back row (file<0); it drives both the x spread and
			// whether the front row is raised.
			for(b=0;10>b;b++) if(m_nBtl[b]!=null && m_nBtl[b].en==0 && m_nBtl[b].file<0) c++;
			// ボーナス取得した経験値取得
			e=1000;
			for (a=0;a<6;a++) if(m_nChara[a]!=null) {
				// 同じｷｬﾗが残っていれば前列、残っていなければ後列
				for (b=d=0;10>b;b++) if(m_nBtl[b]!=null && m_nBtl[b].en==0) {
					if(m_nBtl[b].kind==a) {
						if(m_nBtl[b].file>=0) {
							// 前列
							ResBuf[a].p=getTgtPos(b);
							// With any back-row member present, front-row labels move up 180 so
							// the two rows do not overlap.
							if(c>0) ResBuf[a].p.y-=180;
						} else {
							// 後列
							ResBuf[a].p.x=600-(c-1)*120+d*240;
							ResBuf[a].p.y=540;
						}
						break;
					}
					if(m_nBtl[b].file<0) d++;// 後列で処理したものはｶｳﾝﾄ
				}
				// 基本取得経験値
				ResBuf[a].add=m_nBtlExp;
				// b<10 means the character was found in battle; absent characters get only the
				// base experience.
				if(b<10) {
					// 学習能力による増加分
					ResBuf[a].add+=Mathf.FloorToInt(ResBuf[a].add*m_nBtl[b].getAblX(43)/100);
					// e starts at 1000 (one thousandth units); each member's ability 44 compounds
					// it, so two members at 10 give 1000→1100→1210.
					e+=e*m_nBtl[b].getAblX(44)/100;
				}
			}
			// With e=1210 the money gained is multiplied by 1.21 and rounded down.
			m_nBtlMny=Mathf.FloorToInt(m_nBtlMny*e/1000);
		}
		// e holds the previous step, so c is the value shown at that step and b the value at the
		// current step.
		e=m_nCursor[0].mx;
		for(a=0;a<10;a++) if (m_nBtl[a]!=null && m_nBtl[a].en==0) {
			d=m_nBtl[a].kind;
			f=m_nChara[d];
			ResBuf[d].c=a;
			ResBuf[d].lv=f.getLv();
			ResBuf[d].exp=f.exp;
			// 表示予定値
			if(m_nBtl[a].hp>0) {
				// 暫定値
				b=ResBuf[d].exp+((ResBuf[d].add*t)/m);
				// 最終値
				c=(int)(ResBuf[d].exp+((ResBuf[d].add*e)/m));
				// 経験値の上限値に合わせる
				if(b>CPara.ExpMax()) b=CPara.ExpMax();
				if(c>CPara.ExpMax()) c=CPara.ExpMax();
				// 暫定値で做って最終値で表示のバグ対応
				if(f.getLv(b)!=f.getLv(c)) setBNum(ResBuf[d].p.x,ResBuf[d].p.y,-1,4);
				ResBuf[d].lv=f.getLv(b);		
				ResBuf[d].exp=b;
			}
		}
		// The final step (t equals m) applies the real experience, money and items only once.
		if(m==t) {
			// ﾊﾟｰﾃｨに存在ﾁｪｯｸ			
			for (a=0;a<6;a++) if(m_nChara[a]!=null) {
				// 生きていればﾊﾟｰﾃｨにいるか存在ﾁｪｯｸ	
				for (b=0;10>b;b++) if(m_nBtl[b]!=null && m_nBtl[b].en==0 && m_nBtl[b].kind==a) {
					break;
				}
				// Members that fell in battle gain nothing; characters not found in battle still
				// gain.
				if(b<10 && m_nBtl[b].hp<=0) {
					continue;
				}
				f=m_nChara[a];
				b=f.getLv();
				f.exp+=ResBuf[a].add;
				// 経験値の上限値に合わせる
				if(f.exp>CPara.ExpMax()) f.exp=CPara.ExpMax();
				// レベルアップしていれば再計算
				ResBuf[a].lv=f.getLv();
				// Derived stats are recalculated only when the level actually changed.
				if(b!=f.getLv()) setCParaEq(a);
			}
			chkTitGet(8);
			chkTitGet(9);
			chkTitGet(10);
			chkTitGet(11);
			chkTitGet(42);
			// 所持金獲得
			if(m_nMoney<=999999-m_nBtlMny) m_nMoney+=m_nBtlMny; else m_nMoney=999999;
			chkTitGet(19);
			for(a=0;4 > a;a++) {		
				// Drops are stored as up to four (item, count) pairs; a negative item ends the
				// list.
				if(m_nBtlDrop[a * 2]<0) {
					break;
				}
				m_nItemHave[m_nBtlDrop[a * 2]] += m_nBtlDrop[a * 2 + 1];
				if(m_nItemHave[m_nBtlDrop[a * 2]]>99) m_nItemHave[m_nBtlDrop[a*2]]=99;
			}
			m_nCursor[0].etc=0;
			// Every fifth win gives one point and the remainder of the count is kept.
			if(++(m_nOpt.win)>=5) {
				m_nCursor[0].etc=m_nOpt.win / 5;
				iCurrent_Point += m_nCursor[0].etc;
				m_nOpt.win=m_nOpt.win % 5;
				save_CP();
			}
			m_nOpt.Save();
		}
		m_nCursor[0].mx=t;
		return;
	}
	
	// 戦闘終了判定
	public virtual int getBtlEnd() {
		BPara a=null;
		int b=0;
		int c;
		// 味方キャラ
		b=0;
		for (;b<10;b++) if(m_nBtl[b]!=null && m_nBtl[b].en==0 && m_nBtl[b].file>=0) {
			a =m_nBtl[b];
			if(a.hp>0) break;
		}
		// Returns 2 if no front-row member is alive, 1 if all enemies are down, otherwise 0.
		if(b>=10) c=2; else {
			// 敵キャラ
			b=0;
			for (;b<10;b++) if(m_nBtl[b]!=null && m_nBtl[b].en==1) {
				a =m_nBtl[b];
				if(a.hp>0) break;
			}
			c=b<10?0:1;
		}
		return c;
	}

	// 戦闘終了プロセス
	public virtual void BtlEnd(int st) {
		BPara a=null;
		CPara b=null;
		int c=0;
		int d=0;
		// パーティ配列作成
		for (c=0;c<6;c++) m_nFile[c]=-1;
		for (c=0;c<10;c++) if(m_nBtl[c]!=null && m_nBtl[c].en==0) m_nFile[d++]=m_nBtl[c].kind;
		for (c=0;c<10;c++) if(m_nBtl[c]!=null && m_nBtl[c].en==0) {
			a =m_nBtl[c];
			b=m_nChara[a.kind];
			b.hp=a.hp;
			// Fallen members are returned to the field with 1 HP.
			if(b.hp<=0) b.hp=1;
			b.mp=a.mp;
		}
		if(st==2 && (BtlType==0 || BtlType==1)) {
			// プレイヤー側がやられた場合はパーティのを0に
			for (c=0;c<10;c++) if(m_nBtl[c]!=null) {
				if(m_nBtl[c].go!=null) {
					Destroy(m_nBtl[c].go);
					m_nBtl[c].go=null;
					m_nBtl[c].s=null;
				}
				m_nBtl[c]=null;
			}
			if(B_Bg!=null) Destroy(B_Bg);
			B_Bg=null;
			StartCoroutine (Plr.setAct(true));
			m_nEvent=0x00000002;
			m_nCursor[0].x=0;
			resetRLF();
			// やられたす
			setRLF(27);
			readRLF();
			playBGM(16);
			return;
		} else if(st==2 && BtlType==2) {
			// 全回復
			for (c=0;c<6;c++) if(m_nFile[c]>=0) m_nChara[m_nFile[c]].hp=m_nChara[m_nFile[c]].mhp;
		}
		// オブジェ廃棄
		for (c=0;c<10;c++) if(m_nBtl[c]!=null) {
			if(m_nBtl[c].go!=null) {
				Destroy(m_nBtl[c].go);
				m_nBtl[c].go=null;
				m_nBtl[c].s=null;
			}
			m_nBtl[c]=null;
		}
		Destroy(B_Bg);
		B_Bg=null;
		if(m_nML_f) {
			m_nML_Cnt=m_nML_dl;
			m_nML_tp=2;
		} else {
			// マップデータインスタンス1番目
			if(m_nObj[1]!=null) if(m_nObj[1].o==null) m_nObj[1].o=(GameObject)Instantiate(Resources.Load("map/map" + mapEx[m_nMapNo]));
			m_nMapBc=m_nObj[1].o.GetComponent(typeof(BoxCollider)) as BoxCollider;
			for(c=2;c<100;c++) if(m_nObj[c]!=null) if(m_nObj[c].o!=null) m_nObj[c].o.SendMessage("setAct",true,SendMessageOptions.DontRequireReceiver);
			Plr.transform.position=PPosBUp;
			Plr.transform.rotation=PPosBUr;
			// 味方の動きをもとに戻す
			StartCoroutine (Plr.setAct(true));
			if(plr_v!=null) {
				PViewPar=PViewPar_;
				cmr.camera.enabled=true;
			}
			RenderSettings.fogColor= FogCBU;
			RenderSettings.fogEndDistance=FogEBU;
		}
		// ﾏｯﾌﾟに戻す前ｲﾍﾞﾝﾄ[戦闘後]
		resetRLF(4);
		setRLF(24);
		readRLF();
		if(st==1) {
			m_nCounter.Set(19,m_nCounter.Get(19)+1);
			chkTitGet(0);
			chkTitGet(1);
			chkTitGet(2);
			chkTitGet(34);
			chkTitGet(35);
		}
		// 逃げた回数
		if(st==3) {
			m_nCounter.Set(20,m_nCounter.Get(20)+1);
			chkTitGet(3);
			chkTitGet(4);
		}														
		// ｲﾍﾞﾝﾄ番号
		m_nEvent=0x20020000;
		m_nCounter.Set(7,st);
		m_fVain=2.0f;
	}

	// Derived stats: base = st_par + st_rate*(lv-1) (cri/avd 5, hit 0), then the *_a boosts, the weapon
	// and the two accessories (EQPara), and per ability type 0..6 the highest m_nAbl threshold p reached by the
	// jewel points (plus the p of an equipment abl) adds its v[0]. hp/mp are only clamped.
	public virtual void setCParaEq(int n) {
		CPara c=m_nChara[n];
		EQPara e;
		int[] s=new int[8];
		int[] q=new int[48];
		int[] ix={0,1,2,3,4,7,5};
		int i,j,k;
		for(i=0;i<5;i++) s[i]=CPara.st_par[i]+CPara.st_rate[i]*(c.getLv()-1);
		s[5]=s[7]=5;
		c.mhp_b=s[0];c.mmp_b=s[1];c.atk_b=s[2];c.mag_b=s[3];c.spd_b=s[4];c.cri_b=s[5];c.hit_b=s[6];c.avd_b=s[7];
		s[0]+=c.mhp_a;s[1]+=c.mmp_a;s[2]+=c.atk_a;s[3]+=c.mag_a;s[4]+=c.spd_a;
		for(i=0;i<16;i++) c.r[i]=(i==5)?-100:100;
		for(i=0;i<7;i++) c.rl[i]=5;
		c.rpo=8;
		for(i=0;i<3;i++) {
			j=(i==0)?c.getWEQ():(i==1)?c.acc0:c.acc1;
			if(i>0&&j>=0) j=m_nItem[j].eq;
			if(j<0) continue;
			e=m_nEq[j];
			s[0]+=e.mhp;s[1]+=e.mmp;s[2]+=e.atk;s[3]+=e.mag;s[4]+=e.spd;s[5]+=e.cri;s[6]+=e.hit;s[7]+=e.avd;
			for(k=0;k<16;k++) c.r[k]+=e.r[k];
			if(e.abl>=0) q[m_nAbl[e.abl].tp]+=m_nAbl[e.abl].p;
		}
		for(i=0;i<c.wsln;i++) if(c.wslot[i]>=0&&(j=m_nItem[c.wslot[i]].jem)>=0)
			for(k=0;k<3;k++) if(m_nJem[j].tp[k]>=0) q[m_nJem[j].tp[k]]+=m_nJem[j].v[k];
		for(i=0;i<7;i++) {
			for(k=-1,j=0;j<200;j++) if(m_nAbl[j]!=null&&m_nAbl[j].tp==i&&m_nAbl[j].p<=q[i]&&(k<0||m_nAbl[j].p>m_nAbl[k].p)) k=j;
			if(k>=0&&q[i]>0) s[ix[i]]+=m_nAbl[k].v[0];
		}
		c.mhp=s[0];c.mmp=s[1];c.atk=s[2];c.mag=s[3];c.spd=s[4];c.cri=s[5];c.hit=s[6];c.avd=s[7];
		if(c.hp>c.mhp) c.hp=c.mhp;
		if(c.mp>c.mmp) c.mp=c.mmp;
	}
	// 戦闘開始 (script opcodes A8-AF): i encounter group (m_nEneTblE), j background (bmapEx),
	// k BGM (bgmEx, negative: the default battle BGM), l BtlType. The battle is built next frame.
	public virtual void BtlInit(int i, int j, int k, int l) {
		m_nBtlNo=i;
		m_nBtlMapNo=j;
		m_nBtlSound=k<0?11:k;
		BtlType=l;
		// The stopped script waits in status 2 and goes on once the field is back.
		m_byScriptStatus=2;
		m_nAdjustTime=1;
		m_nEvent=0x10010100;
		BtlCnt=0;
	}

	// 戦闘構築: puts the field aside (BtlEnd restores it), then the party and the enemy group.
	public virtual void BtlInit() {
		BPara a=null;
		CPara b=null;
		EPara e=null;
		IntA g=m_nEneTblE[m_nBtlNo];
		int c,d,h,i,j,k,l;
		// ﾌｨｰﾙﾄﾞ停止 (the deferred path did this on its first step)
		if(!m_nML_f) {
			for(c=2;c<100;c++) if(m_nObj[c]!=null) if(m_nObj[c].o!=null) m_nObj[c].o.SendMessage("setAct",false,SendMessageOptions.DontRequireReceiver);
			if(m_nObj[1]!=null && m_nObj[1].o!=null) {
				Destroy(m_nObj[1].o);
				m_nObj[1].o=null;
			}
			PPosBUp=Plr.transform.position;
			PPosBUr=Plr.transform.rotation;
		}
		StartCoroutine (Plr.setAct(false));
		PViewPar_=PViewPar;
		PViewPar=1;
		cmr.camera.enabled=false;
		FogCBU=RenderSettings.fogColor;
		FogEBU=RenderSettings.fogEndDistance;
		B_Bg=(GameObject)Instantiate(Resources.Load("bmap/bmap" + bmapEx[m_nBtlMapNo],typeof(GameObject)));
		B_Bg.transform.position=PPosBUp;
		B_Bg.transform.rotation=PPosBUr;
		// 味方: the first three are the front row, the rest wait in the back row
		for(c=d=0;c<6;c++) if(m_nFile[c]>=0) {
			b=m_nChara[m_nFile[c]];
			a=m_nBtl[d]=new BPara();
			a.kind=m_nFile[c];
			a.nm=b.nm;
			a.lv=b.getLv();
			a.mhp=b.mhp;a.hp=b.hp;a.mmp=b.mmp;a.mp=b.mp;
			a.atk=b.atk;a.mag=b.mag;a.spd=b.spd;a.cri=b.cri;a.hit=b.hit;a.avd=b.avd;
			b.r.CopyTo(a.r,0);b.rl.CopyTo(a.rl,0);a.rpo=b.rpo;
			a.skl_atk=b.skl_atk;
			a.file=d<3?d:-1;
			// ｱﾋﾞﾘﾃｨ: of each type, the one with the highest threshold the character's points reach
			for(i=j=0;i<48;i++) if((k=getCAblP(a.kind,i))>0) {
				for(l=0,h=-1;l<200;l++) if(m_nAbl[l]!=null && m_nAbl[l].tp==i && m_nAbl[l].p<=k && (h<0 || m_nAbl[l].p>m_nAbl[h].p)) h=l;
				if(h>=0) a.abl[j++]=h;
			}
			if(a.chkAbl(29)) a.setBuf(20,1,1,0);
			if(a.chkAbl(42)) a.setBuf(21,a.getAblA(42),1,0);
			d++;
		}
		// 敵: the group's enemy ids up to the first negative one, as many as there are free slots
		for(k=0;k<g.d.Length && g.d[k]>=0 && d+k<10;k++) {}
		for(c=0;c<k;c++) {
			e=m_nEne[g.d[c]];
			a=m_nBtl[d++]=new BPara();
			a.en=1;
			a.kind=g.d[c];
			a.nm=e.nm;
			a.lv=e.lv;
			a.mhp=a.hp=e.mhp;a.mmp=a.mp=e.mmp;
			a.atk=e.atk;a.mag=e.mag;a.spd=e.spd;a.cri=e.cri;a.hit=e.hit;a.avd=e.avd;
			e.r.CopyTo(a.r,0);e.rl.CopyTo(a.rl,0);a.rpo=e.rpo;
			a.skl_atk=e.skl_atk;
			a.ai=new EneAL(e);
			// 0: loot not yet given, nothing stolen yet
			a.drop=a.steal=0;
			a.file=c;
			// 敵ﾓﾃﾞﾙ (EPara.type picks it): in a row 7 ahead of the player, facing it
			a.s=a.go=(GameObject)Instantiate(Resources.Load("ene/" + eneEx[e.type],typeof(GameObject)));
			a.go.transform.position=PPosBUp+PPosBUr*new Vector3((c-(k-1)*0.5f)*2.5f,0,7);
			a.go.transform.rotation=PPosBUr*Quaternion.Euler(0,180,0);
		}
		for(c=d;c<10;c++) m_nBtl[c]=null;
		// Everyone starts one turn away, so the fastest acts first.
		for(c=0;c<d;c++) m_nBtl[c].delay=getDelay(c,1);
		for(c=0;c<4;c++) {
			m_nBtlDrop[c*2]=-1;
			m_nBtlDrop[c*2+1]=0;
		}
		for(c=0;c<10;c++) m_nBtlTgt[c]=-1;
		m_nBtlExp=m_nBtlMny=0;
		bcmd.init();
		bcmd_.init();
		BNumInit();
		delEff();
		m_nMsgCnt=0;
		m_bAuto=false;
		m_nEffTime=m_nVibTime=0;
		resetRLF(24);
		setRLF(4);
		readRLF();
		playBGM(m_nBtlSound);
		m_nEvent=0x10010200;
		BtlCnt=0;
	}
}
