using System;
using UnityEngine;

public partial class Master : MonoBehaviour
{
	public virtual void TitProc()
	{
		System.Boolean flip = true;
		System.Int32 idx = (System.Int32)0;

		// The low 28 bits of m_nEvent hold the state; masking with -256 keeps the state group and
		// drops the step number in the low byte, so 1536 covers 1536..1791.
		if ((this.m_nEvent & -(256) & 268435455) == 1536)
		{
			// Notice screen timer, one per frame. The count stops at 60 until a key or the screen
			// is touched, and 80 ends the screen, which leaves 20 frames for the white fade-out
			// drawn in drawTit.
			m_nAdjustTime += 1;
			if (m_nAdjustTime == 60)
			{
				// Holding at 60 draws the cursor at 59 in drawTit, so the player sees the prompt
				// to continue.
				m_nAdjustTime-=1;
				if ((int)(kes&-1) != (int)(0) || cBtn0(0))
				{
					m_nAdjustTime+=1;
				}
			}

			if (m_nAdjustTime >= 80)
			{
				m_nAdjustTime = 0;
				this.m_nEvent = 268435456;
				key_cnsl = 2;
			}
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 0)
		{
			if ((this.m_nEvent & -(1) & 268435455) == 0)
			{
				// タイトルアニメ開始
				this.m_nCursor[0].x = 0;
				// Step 1 counts m_nCursor[0].x from 0 to 30, and step 2 counts it to 60, which
				// drives the logo fade-in in drawTit.
				this.m_nEvent = 1;
			}
			else if ((this.m_nEvent & -(1) & 268435455) == 1)
			{
				if (this.m_nCursor[0].x == 0)
				{
					// The first frame of step 1 either starts playback through playVDown or jumps
					// to the end of the wait, so with m_bVDown false the logo appears after one
					// frame.
					if (m_bVDown)
					{
						playVDown();
					}
					else
					{
						this.m_nCursor[0].x = 30;
					}
				}
				if ((this.m_nCursor[0].x+=1) > 30)
				{
					this.m_nEvent = 2;
					this.m_nCursor[0].x = 0;
					playBGM(16);
				}
				else if (m_bResume)
				{
					this.m_nCursor[0].x = 30;
				}
			}
			else if ((this.m_nEvent & -(1) & 268435455) == 2)
			{
				if (this.m_nCursor[0].x < 60)
				{
					this.m_nCursor[0].x+=1;
				}

				if ((int)(kes&-1) != (int)(0) || cBtn0(0))
				{
					// 268435712 is group 256 with the high flag bit set. That bit lies outside the
					// 28-bit mask, so the state compares as 256 while the bit marks a freshly
					// entered state.
					this.m_nEvent = 268435712;
					this.m_nCursor[0].x = 0;
					if (this.m_nSHdr[3] != null)
					{
						// The cursor starts on Continue when save slot 3 exists, and on New Game
						// otherwise.
						this.m_nCursor[0].x = 1;
					};
					this.m_nCursor[0].mx = 5;
					Bil.Adv_View_On();
					adj_ga();
				};
			}
		}
		else if ((this.m_nEvent & -(1) & 268435455) == 256)
		{
			// Bit 128 cancels into the quit confirmation, and y=0 leaves the cursor on the first
			// choice.
			if ((int)(kes&128) != (int)(0))
			{
				playSE(1);
				this.m_nEvent = 268436224;
				this.m_nCursor[0].y = 0;
				Bil.Adv_View_Off();
			}
			else if ((int)(kes&64) != (int)(0))
			{
				// The manual opens only when Bil.isClack() is false, which matches the check on
				// the manual button in drawTit.
				if (!Bil.isClack())
				{
					playSE(0);
					this.m_nEvent = 268436736;
					this.m_nCursor[0].y = 0;
					Bil.Adv_View_Off();
					ga_Send(ga_id[7]);
					key_cnsl = 3;
				};
			}
			else if ((int)(kes&16) != (int)(0) || cBtn4(this.m_nCursor[0].x))
			{
				// 決定
				if (this.m_nCursor[0].x == 0)
				{
					playSE(0);
					this.m_nEvent = 257;
					m_nAdjustTime = 0;
					Bil.Adv_View_Off();
				}
				else if (this.m_nCursor[0].x == 1)
				{
					if (this.m_nSHdr[3] != null)
					{
						playSE(0);
						this.m_nEvent = 257;
						m_nAdjustTime = 0;
						Bil.Adv_View_Off();
					}
					else
					{
						playSE(1);
					}
				}
				else if (this.m_nCursor[0].x == 2)
				{
					if (this.m_nSHdr[3] != null)
					{
						playSE(0);
						this.m_nEvent = 268435968;
						// 198912 is the menu state the load screen runs under. Group 512 switches
						// m_nEvent to this value around every MenuProc and drawMenu call.
						this.m_nCursor[0].etc = 198912;
						this.m_nCursor[1].x = m_nOpt.file;
						this.m_nCursor[1].mx = 4;
						this.m_nCursor[1].etc = 1;
						setRLF(23);
						resetRLF(27);
						readRLF();
						Bil.Adv_View_Off();
					}
					else
					{
						playSE(1);
					}
				}
				else if (this.m_nCursor[0].x == 3)
				{
					playSE(0);
					this.m_nEvent = 268436480;
					this.m_nCursor[1].y = this.m_nCursor[1].x = 0;
					this.m_nCursor[1].my = 7;
					// mx = my - 5 + 1. With my=7 this gives 3, with a floor of 1.
					this.m_nCursor[1].mx = this.m_nCursor[1].my-5+1;
					if (this.m_nCursor[1].mx < 1)
					{
						this.m_nCursor[1].mx = 1;
					}

					this.m_nCursor[1].etc = 0;
					setRLF(23);
					resetRLF(27);
					readRLF();
					Bil.Adv_View_Off();
				}
				else if (this.m_nCursor[0].x == 4)
				{
					this.key_cnsl = 20;
					Bil.otoiawase();
				}
			}
			else if ((int)(ker&3) != (int)(0))
			{
				playSE(2);
				// Bit 2 clear adds 4, which is one step back modulo 5. For example 0 becomes 4,
				// and 4 with bit 2 set becomes 0.
				this.m_nCursor[0].x = (this.m_nCursor[0].x+((int)(ker&2) == (int)(0) ? 4 : 1)) % 5;
			}
			else if (cBtn0(10))
			{
				// サインイン
				if (ga_sign == m_nOpt.ga)
				{
					m_nOpt.ga0 = m_nOpt.ga0 ^ flip;
					adj_ga();
					m_nOpt.Save();
				}
			}
			else if (cBtn0(11))
			{
				if (ga_sign)
				{
					Bil.Achievements_list();
				}
			}
			else
			{
				idx = 0;
				// A touch on any unselected item moves the cursor. The first hit wins.
				while (idx < this.m_nCursor[0].mx)
				{
					if (idx != this.m_nCursor[0].x && cBtn2(idx))
					{
						playSE(2);
						this.m_nCursor[0].x = idx;
						break;
					}

					idx++;
				}
			}
		}
		else if ((this.m_nEvent & -(1) & 268435455) == 257)
		{
			// This runs for 12 frames, which is how long the black fade in drawTit takes before
			// the load or new game starts.
			m_nAdjustTime+=1;
			if (m_nAdjustTime >= 12)
			{
				if (this.m_nCursor[0].x == 1)
				{
					datLoad(3);
					resetRLF();
					// The top bits of the saved cursor 5 etc pick the resume state: 131072 for the
					// field, 262144 for the map view and 327680 for the other view. Any other
					// value leaves m_nEvent at 257.
					if ((this.m_nCursor[5].etc & -(65536) & 268435455) == 131072)
					{
						m_nAdjustTime = 0;
						this.m_nEvent = 537001984;
						setRLF(24);
					}
					else if ((this.m_nCursor[5].etc & -(65536) & 268435455) == 262144)
					{
						this.m_nEvent = 268697600;
						setWML(5, true);
						setRLF(21);
						setRLF(6);
						idx = 0;
						// Flags 169 to 198 are all set for the 262144 resume.
						while (idx < 30)
						{
							setRLF(169+idx);
							idx++;
						}
						setRLF(17);
						setRLF(18);
					}
					else if ((this.m_nCursor[5].etc & -(65536) & 268435455) == 327680)
					{
						this.m_nEvent = 268763136;
						setRLF(29);
					}
					// m_byMsgBack is -1 when no message background is set. A new game resets it to
					// -1.
					if (m_byMsgBack >= 0)
					{
						setRLF(39+m_byMsgBack);
					};
					readRLF();
					PViewPar = 0;
					cmr.camera.enabled = true;
					if (plr_v != null)
					{
						plr_v.camera.enabled = true;
					}
					beginScrE(3);
					readScrE();
				}
				else
				{
					// New game: reset the progress, then give the six characters their starting
					// data.
					m_byFlags.zero();
					m_nCounter.zero();
					m_dTime = 0;
					m_nMoney = 0;
					cry0 = 135;
					m_nSp = 0;
					m_byMsgBack = -1;
					idx = 0;
					while (idx < 6)
					{
						m_nChara[idx].init(this.m_nCharaIni[idx]);
						this.m_stNameList[1 + idx] = m_nChara[idx].nm;
						m_nFile[idx] = -1;
						setCParaEq(idx);
						idx++;
					}

					// Only characters 0 and 1 start in the party. The other four keep the file
					// value -1.
					m_nFile[0] = 0;
					m_nFile[1] = 2;
					idx = 0;
					while (idx < 200)
					{
						m_nItemHave[idx] = 0;
						idx++;
					}

					// The loop starts at 2, so slots 0 and 1 survive, including the player.
					idx = 2;
					while (idx < 100)
					{
						if (m_nObj[idx] != null)
						{
							if (m_nObj[idx].o != null)
							{
								UnityEngine.Object.Destroy(m_nObj[idx].o);
							};
							m_nObj[idx] = null;
						};
						// プレイヤー以外のオブジェクトを消し去る
						idx++;
					}

					this.m_fVain = 0;
					// Starting items are 10 of item 0, 5 of item 11 and 3 of item 34. They are set
					// after the 200-slot clear so the clear does not wipe them.
					m_nItemHave[0] = 10;
					m_nItemHave[11] = 5;
					m_nItemHave[34] = 3;
					Plr.transform.position = new UnityEngine.Vector3(0, 0.5f, 2);
					beginScrM(0);
					readScrM();
					this.m_nEvent = 537001984;
					resetRLF();
					setRLF(24);
					readRLF();
					cmr.camera.enabled = true;
					if (plr_v != null)
					{
						plr_v.camera.enabled = true;
					}
					beginScrE(20);
					readScrE();
					bo_c = 10;
				}
			}
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 512)
		{
			idx = 0;
			// Cancel works only on the top load screen, 198912, and not inside the menu's
			// sub-steps. idx=1 skips the menu step for that frame.
			if (this.m_nCursor[0].etc == 198912 && (int)(kes&65568) != (int)(0))
			{
				// 取消
				playSE(1);
				this.m_nEvent = 268435712;
				resetRLF(23);
				setRLF(27);
				readRLF();
				Bil.Adv_View_On();
				idx = 1;
			}
			if (idx == 0)
			{
				this.m_nEvent = this.m_nCursor[0].etc;
				MenuProc();
				// If MenuProc entered a game state, that state is kept. Otherwise the menu state
				// is saved back and m_nEvent returns to the load-wrapper state.
				if (this.m_nEvent != 537001984 && this.m_nEvent != 268697600 && this.m_nEvent != 268763136)
				{
					this.m_nCursor[0].etc = this.m_nEvent;
					this.m_nEvent = 268435968;
				}
			}
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 768)
		{
			if ((int)(kes&16) != (int)(0) || cBtn4(this.m_nCursor[0].y))
			{
				// 決定ボタン
				if (this.m_nCursor[0].y == 1)
				{
					// Yes at y=1 quits the application. Any other choice goes back to the title
					// menu.
					UnityEngine.Application.Quit();
				}
				else
				{
					playSE(0);
					this.m_nEvent = 268435712;
					Bil.Adv_View_On();
				}
			}
			else if ((int)(ker&12) != (int)(0) || cBtn2(this.m_nCursor[0].y ^ 1))
			{
				playSE(2);
				this.m_nCursor[0].y = this.m_nCursor[0].y ^ 1;
			}
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 1024)
		{
			// オプション
			TsqrProc();
			if ((int)(kes&65568) != (int)(0))
			{
				// 取消
				playSE(1);
				this.m_nEvent = 268435712;
				adj_ga();
				m_nOpt.Save();
				resetRLF(23);
				setRLF(27);
				readRLF();
				Bil.Adv_View_On();
			}
			else
			{
				OptionProc(1);
			}
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 1280)
		{
			// The step counter in the low byte rises once per frame and stops at 10. Input is read
			// only from step 6, after the fade-in drawn over steps 0 to 4.
			if ((this.m_nEvent & 255) < 10)
			{
				m_nEvent ++;
			};
			idx = this.m_nEvent & 255;
			if (idx == 1)
			{
				resetRLF(27);
				// Hide the title images and show the bonus page image for the current language.
				resetRLF( Lang != 0 ? 28 : 38);
				setRLF(Lang != 0 ? 199 : 200);
				readRLF();
			}
			if (idx >= 6)
			{
				if ((int)(kes&65568) != (int)(0))
				{
					// 取消
					playSE(1);
					setRLF(27);
					setRLF( Lang != 0 ? 28 : 38);
					resetRLF( Lang != 0 ? 199 : 200);
					readRLF();
					this.m_nEvent = 256;
					Bil.Adv_View_On();
				}
				else if ((int)(kes&16) != (int)(0) || cBtn4(0))
				{
					// 決定
					if (idx == 6)
					{
						playSE(0);
						ga_Send(ga_id[8]);
						// -1 means the social-page check is still running. fb_th sets it to 0 when
						// the page opened and to 1 when it did not.
						this.fb_th_stat = -1;
						SendMessage("fb_th", SendMessageOptions.DontRequireReceiver);
						this.m_nEvent+=1;
					}
				}
				// While waiting at step 6, the per-frame increment is undone, so the page stays at
				// step 6 until the button is pressed.
				if (idx == 6 && (this.m_nEvent & -(256) & 268435455) == 1280)
				{
					this.m_nEvent-=1;
				}
			}
			if (idx > 6 && fb_th_stat >= 0)
			{
				// The bonus is granted once, only when the page opened and wws_present_fb is
				// still 0, and the count is saved at once.
				if (this.fb_th_stat == 0 && wws_present_fb == 0)
				{
					saveRecPRIRITEC("PRIRITEC_FB", wws_present_fb += 1);
				}
				setRLF(27);
				setRLF( Lang != 0 ? 28 : 38);
				resetRLF( Lang != 0 ? 199 : 200);
				readRLF();
				this.m_nEvent = 256;
				Bil.Adv_View_On();
			}
		}
	}

	/// <summary>
	/// Runs as a coroutine. It tries the app URL first and falls back to the web page, checking
	/// every 0.1 s for at most 149 tries, about 15 seconds.
	/// </summary>
	public virtual System.Collections.IEnumerator fb_th()
	{
		System.Int32 tries = (System.Int32)0;	// 試行回数
		System.Int32 step = (System.Int32)0;	// 内部状態

		while (++tries < 150)
		{
			if (step == 0)
			{
				Bil.jumpWeb((Lang != 0 ? "fb://profile/100000000000001" : "fb://profile/100000000000002"));
				step++;
			}
			else if (step == 1)
			{
				// Bil.web_r 0 means the page opened and a positive value means it failed. A
				// negative value means no result yet, so the step waits.
				if (Bil.web_r == 0)
				{
					step = 3;
					fb_th_stat = 0;
				}
				else if (Bil.web_r > 0)
				{
					Bil.jumpWeb((Lang != 0 ? "http://www.facebook.com/priritec.japan" : "http://www.facebook.com/priritec.global"));
					step++;
				}
			}
			else if (step == 2)
			{
				if (Bil.web_r >= 0)
				{
					if (Bil.web_r > 0)
					{
						fb_th_stat = 1;
					}
					else
					{
						fb_th_stat = 0;
					}

					step++;
				};
			}
			else
			{
				break;
			}

			yield return new WaitForSeconds(0.1f);
		}
		// On timeout the result counts as a failure, so the title never waits forever.
		if (fb_th_stat < 0)
		{
			fb_th_stat = 1;
		};
	}

	/// <summary>
	/// ga0 and anal0 are the values the player chose, while ga and anal are the ones in effect.
	/// Sign-in, sign-out or the analytics call runs only when a value changed.
	/// </summary>
	public virtual void adj_ga()
	{
		if (m_nOpt.ga != m_nOpt.ga0)
		{
			m_nOpt.ga = m_nOpt.ga0;
			if (m_nOpt.ga)
			{
				Bil.Achievements_in();
			}
			else
			{
				Bil.Achievements_out();
			}
		};
		if (m_nOpt.anal != m_nOpt.anal0)
		{
			m_nOpt.anal = m_nOpt.anal0;
			Bil.ga_ad(m_nOpt.anal);
		};
	}

	public virtual void adj_ga_ul()
	{
		System.Int32 idx = (System.Int32)0;

		if (m_nOpt.ga)
		{
			idx = 0;
			while (idx < Master.TSQR_MAX)
			{
				if (m_nTit[idx] != null && m_nTitGet[idx])
				{
					Bil.Achievements_unlock(m_nTit[idx].id);
				};
				idx++;
			}
		}
	}

	public virtual void adj_ga_us()
	{
		m_nOpt.ga = m_nOpt.ga0 = false;
	}

	public virtual void drawTit()
	{
		Master self = this;
		System.Int32 idx = (System.Int32)0;
		System.Single val = (System.Single)0;
		System.Boolean active = false;
		System.Boolean hasSave = false;
		UnityEngine.Color[] cols = new UnityEngine.Color[]{new UnityEngine.Color(0.4f, 0.667f, 0.804f), new UnityEngine.Color(0.3f, 0.5f, 0.603f, 0.5f), new UnityEngine.Color(0, 0, 0), new UnityEngine.Color(0, 0, 0, 0.5f)};
		if ((this.m_nEvent & -(256) & 268435455) == 0 || (this.m_nEvent & -(256) & 268435455) == 256 || (this.m_nEvent & -(256) & 268435455) == 768)
		{
			drawTex(27);
			setTxtSize(TXT_SIZE * 0.8f);
			drawStr("(C)2014 PRIRITEC/PrireTo", (float)600, (float)680, 12, cols[0], cols[2]);
			setTxtSize(TXT_SIZE);
			val = 1f;
			if ((this.m_nEvent & -(256) & 268435455) == 0)
			{
				val = 0;
				if ((this.m_nEvent & -(1) & 268435455) == 0 || (this.m_nEvent & -(1) & 268435455) == 1)
				{
					fRect(new UnityEngine.Color(0, 0, 0, 1));
				}
				else
				{
					drawStr("TOUCH SCREEN", 600, 400, 12, new UnityEngine.Color(0.4f, 0.667f, 0.804f, (UnityEngine.Time.time % 1.2f <= 0.6f ? 1 : 2 - UnityEngine.Time.time % 1.2f / 0.6f)));
					if (this.m_nCursor[0].x < 10)
					{
						// フェードイン
						fRect(new UnityEngine.Color(0, 0, 0, 1 - this.m_nCursor[0].x / 10f));
					}
					else if (this.m_nCursor[0].x >= 30)
					{
						// The logo alpha rises from 0 at cursor 30 to 1 at cursor 60.
						val = (this.m_nCursor[0].x - 30) / 30f;
					}
				}
			}
			if (!(val <= 0))
			{
				setCol(1, 1, 1, val);
				drawTex(Lang != 0 ? 28 : 38, 166, 0, 0);
				setCol(1, 1, 1, 1);
			}
		}
		if ((this.m_nEvent & -(256) & 268435455) == 1536)
		{
			fRect(new UnityEngine.Color(0, 0, 0));
			setCol(1, 1, 1, 1);
			drawStr(Lang != 0 ? rstr_ja.__rstr__ [55] : rstr_en.__rstr__ [55], 600, 108, 12);
			drawStrEx(Lang != 0 ? rstr_ja.__rstr__ [56] : rstr_en.__rstr__ [56], 348, 168, 504);
			drawExcStr();
			if (m_nAdjustTime == 59)
			{
				drawCur(870, 525, 1, true);
			}
			if (m_nAdjustTime > 60)
			{
				val = 0.06666667f * (m_nAdjustTime - 60);
				if (!(val <= 1))
				{
					val = 1;
				}

				fRect(new UnityEngine.Color(1, 1, 1, val));
			}
			// 白で消す
			setBtn();
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 0)
		{
			setBtn();
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 256)
		{
			active = (this.m_nEvent & -(1) & 268435455) == 256;
			hasSave = this.m_nSHdr[3] != null;
			drawMat(Lang != 0 ? 450 : 425, (370+this.m_nCursor[0].x*62), Lang != 0 ? 300 : 350, 44, new UnityEngine.Color(144 / 255f, 226 / 255f, 254 / 255f, (!active ? 0.25f : 0.75f - UnityEngine.Time.time % 1 * 0.5f)));
			drawStr(Lang != 0 ? rstr_ja.__rstr__ [57] : rstr_en.__rstr__ [57], 600, 370, 12, cols[0], cols[2]);
			drawStr(Lang != 0 ? rstr_ja.__rstr__ [58] : rstr_en.__rstr__ [58], 600, 432, 12, (!hasSave ? cols[1] : cols[0]), (!hasSave ? cols[3] : cols[2]));
			drawStr(Lang != 0 ? rstr_ja.__rstr__ [59] : rstr_en.__rstr__ [59], 600, 494, 12, (!hasSave ? cols[1] : cols[0]), (!hasSave ? cols[3] : cols[2]));
			drawStr(Lang != 0 ? rstr_ja.__rstr__ [60] : rstr_en.__rstr__ [60], 600, 556, 12, cols[0], cols[2]);
			drawStr(Lang != 0 ? rstr_ja.__rstr__ [61] : rstr_en.__rstr__ [61], 600, 618, 12, cols[0], cols[2]);
			if (active)
			{
				idx = 0;
				while (idx < 5)
				{
					setBtn(idx, 600, 370+idx*62, Lang != 0 ? 300 : 350, 62, 12);
					idx++;
				}
				if (!Bil.isClack())
				{
					self.ComL(Cfb_);
				}
			}
			// The right-edge x for the sign-in buttons in 720-high screen units, 60 in from the
			// edge and never less than 1080.
			val = -(OFFSET_X)*720/SCR_SCL+Screen.width*720.0f/SCR_SCL-60;
			if (!(val >= 1080))
			{
				val = 1080;
			}

			if (ga_sign)
			{
				drawTex(36, val, 0, 1);
				setBtn(10, val, 0, 240, 80, 1);
				drawStr("Sign out", val - 75, 40, 12, new UnityEngine.Color(1, 1, 1), 148);
				drawTex(37, val, 100, 1);
				setBtn(11, val, 100, 113, 80, 1);
			}
			else
			{
				drawTex(36, val, 0, 1, 0, 0, 80, 80);
				setBtn(10, val, 0, 80, 80, 1);
			}

			if ((this.m_nEvent & -(1) & 268435455) == 257)
			{
				// The fade to black follows m_nAdjustTime from 0 to 12.
				fRect(new UnityEngine.Color(0, 0, 0, m_nAdjustTime / 12f));
			}
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 512)
		{
			// The menu draws under its own state, and m_nEvent is restored before the frame ends.
			this.m_nEvent = this.m_nCursor[0].etc;
			drawMenu();
			this.m_nEvent = 268435968;
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 768)
		{
			drawYN(Lang != 0 ? rstr_ja.__rstr__ [63] : rstr_en.__rstr__ [63], this.m_nCursor[0].y);
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 1024)
		{
			drawTex(30, 600, 0, Screen.width * 720.0f / SCR_SCL, (float)720, 4);
			drawTsqr();
			fRect(-(OFFSET_X)*720/SCR_SCL, 669, Screen.width*720.0f/SCR_SCL, 51, new UnityEngine.Color(0, 0, 0));
			drawOption(1);
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 1280)
		{
			idx = this.m_nEvent & 255;
			if (idx >= 1)
			{
				drawTex(Lang != 0 ? 199 : 200);
			}
			if (idx <= 4)
			{
				fRect(new UnityEngine.Color(0, 0, 0, 1 - idx / 5f));
			}
			val = (float)360;
			fRect(-(OFFSET_X)*720/SCR_SCL, val, Screen.width*720.0f/SCR_SCL, 150, new UnityEngine.Color(1, 1, 1, 0.129f));
			drawStr(Lang != 0 ? rstr_ja.__rstr__ [64] : rstr_en.__rstr__ [64], 600, val + 45, 12, new UnityEngine.Color(1, 1, 1), new UnityEngine.Color(0, 0, 0));
			drawStr(Lang != 0 ? rstr_ja.__rstr__ [65] : rstr_en.__rstr__ [65], 600, val + 105, 12, new UnityEngine.Color(1, 1, 1), new UnityEngine.Color(0, 0, 0));
			val = (float)630;
			fRect(240, val - 60, 720, 120, new UnityEngine.Color(1, 1, 1, System.Convert.ToSingle(1 == 0 ? 0.25f : 0.6f - UnityEngine.Time.time % 1 * 0.5f)));
			drawStr(Lang != 0 ? rstr_ja.__rstr__ [66] : rstr_en.__rstr__ [66], 600, val, 12, new UnityEngine.Color(1, 1, 1), new UnityEngine.Color(0, 0, 0), 480);
			setBtn(0, 600, val, 720, 120, 12);
			self.ComR(Cesc);
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 1792)
		{
			fRect(new UnityEngine.Color(0, 0, 0));
		}
	}

	public virtual void BtlProc()
	{
		System.Int32 idx = (System.Int32)0;
		System.Int32 num = (System.Int32)0;
		UnityEngine.Vector3 pos;

		BtlCnt++;
		if (!(m_nEffTime <= 0))
		{
			m_nEffTime = (float)(m_nEffTime - m_deltaTime);
			if (!(m_nEffTime >= 0))
			{
				m_nEffTime = 0;
			}
		}
		if (!(m_nVibTime <= 0))
		{
			m_nVibTime = (float)(m_nVibTime - m_deltaTime);
			if (!(m_nVibTime >= 0))
			{
				m_nVibTime = 0;
			}
			pos = plr_v.transform.localPosition;
			// Damped shake: amplitude t² at 10.5 Hz, reaching 0 when the timer runs out.
			pos.y = 1 * m_nVibTime * m_nVibTime * Mathf.Sin(m_nVibTime * 10.5f * 2 * 3.1415927f);
			plr_v.transform.localPosition = pos;
		}
		BNumProc();
		if ((this.m_nEvent & -(256) & 268435455) != 65792 && m_bAuto && (int)(kes&64) != (int)(0))
		{
			playSE(1);
			m_bAuto = false;
		}
		if ((this.m_nEvent & -(256) & 268435455) == 65792)
		{
			// With m_nML_f set, the transition runs over several frames. Step 1 stops the field
			// objects, removes object 1 and saves the player's pose, and BtlInit runs once the
			// step count passes m_nML_dl.
			if (m_nML_f)
			{
				this.m_nEvent++;
				if ((this.m_nEvent & 255) == 1)
				{
					idx = 2;
					while (idx < 100)
					{
						if (m_nObj[idx] != null && m_nObj[idx].o != null)
						{
							m_nObj[idx].o.SendMessage("setAct", false, SendMessageOptions.DontRequireReceiver);
						}
						idx++;
					}
					if (m_nObj[1] != null && m_nObj[1].o != null)
					{
						UnityEngine.Object.Destroy(m_nObj[1].o);
						m_nObj[1].o = null;
					}
					PPosBUp = Plr.transform.position;
					PPosBUr = Plr.transform.rotation;
				}
				else if ((this.m_nEvent & 255) > m_nML_dl)
				{
					BtlInit();
					pos = plr_v.transform.localPosition;
					pos.z = -5f;
					plr_v.transform.localPosition = pos;
				}
			}
			else
			{
				BtlInit();
				pos = plr_v.transform.localPosition;
				pos.z = -5f;
				plr_v.transform.localPosition = pos;
			}
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 66048)
		{
			pos = plr_v.transform.localPosition;
			// The camera moves from z = -5 to 0 over 20 frames, 0.25 per frame.
			pos.z = BtlCnt * 0.25f - 5f;
			plr_v.transform.localPosition = pos;
			if (BtlCnt >= 20)
			{
				pos = plr_v.transform.localPosition;
				pos.z = 0;
				plr_v.transform.localPosition = pos;
				this.m_nEvent = 268501760;
				BtlCnt = 0;
			}
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 66304)
		{
			// Turn order is set on the first frame of this state and the next actor is chosen on
			// the second.
			if (BtlCnt == 1)
			{
				ActRate();
			}
			else
			{
				if (chkAct(this.m_nCursor[0].x))
				{
					if (m_nBtl[this.m_nCursor[0].x].en == 0)
					{
						if (!m_bAuto)
						{
							this.m_nEvent = 66561;
							this.m_nCursor[0].y = 0;
							this.m_nCursor[0].my = 7;
						}
						else
						{
							PC_AutoProc();
						}
					}
					else
					{
						this.m_nEvent = 268502016;
					}
				}
				else
				{
					this.m_nEvent = 66817;
				}
				BtlCnt = 0;
			}
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 66560)
		{
			if (m_nBtl[this.m_nCursor[0].x].en == 0)
			{
				PC_CmdProc();
			}
			else
			{
				Ene_CmdProc();
			}
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 66816)
		{
			BtlActProc();
		}
		else if ((this.m_nEvent & -(256) & 268435455) == 67072)
		{
			this.m_nCursor[0].y = getBtlEnd();
			if (this.m_nCursor[0].y != 0)
			{
				this.m_nEvent = 268502784;
				BtlCnt = 0;
			}
			else
			{
				this.m_nEvent = 268501760;
				BtlCnt = 0;
			}
		}
		else if ((this.m_nEvent & -(1) & 268435455) == 67328)
		{
			if (BtlCnt < 256)
			{
				if (isVPlaying())
				{
					// While voice audio plays, BtlCnt stays where it is, so the end sequence
					// waits.
					BtlCnt--;
				}
				else if (this.m_nCursor[0].y == 1)
				{
					playBGM(14);
					idx = bcmd_.user;
					num = 0;
					if (idx >= 0 && idx < 10 && m_nBtl[idx] != null && m_nBtl[idx].en == 0 && m_nBtl[idx].file >= 0 && m_nBtl[idx].hp > 0)
					{
						vcBtl(idx, rnd(12, 13));
						num = 1;
					}
					if (num == 0)
					{
						idx = num = 0;
						while (idx < 10)
						{
							if (m_nBtl[idx] != null && m_nBtl[idx].en == 0 && m_nBtl[idx].file >= 0 && m_nBtl[idx].hp > 0)
							{
								num++;
							}
							idx++;
						}
						num = rnd(num - 1);
						idx = 0;
						while (idx < 10)
						{
							if (m_nBtl[idx] != null && m_nBtl[idx].en == 0 && m_nBtl[idx].file >= 0 && m_nBtl[idx].hp > 0)
							{
								if ((num -= 1) < 0)
								{
									vcBtl(idx, rnd(12, 13));
									break;
								}
							}
							idx++;
						}
					}
					BtlCnt = 256;
				}
				else
				{
					if (this.m_nCursor[0].y == 2)
					{
						playBGM(15);
					}
					// Jumping to 341 skips the level-up display. That display runs from 286 to
					// 341, and a key press after 286 skips it too.
					BtlCnt = 341;
				}
			}
			else if (BtlCnt >= 286 && BtlCnt <= 341)
			{
				if (BtlCnt > 286)
				{
					if ((int)(kes&16) != (int)(0) || cBtn0(0))
					{
						playSE(0);
						BtlCnt = 341;
					}
				}
				LvUpProc(55, BtlCnt - 256 - 30);
			}
			else if (BtlCnt > 341)
			{
				if ((int)(kes&-1) != (int)(0) || cBtn0(0))
				{
					// A defeat offers the revival prompt unless BtlType is 2.
					if (this.m_nCursor[0].y != 2 || BtlType == 2)
					{
						BtlEnd(this.m_nCursor[0].y);
					}
					else
					{
						this.m_nEvent = 67329;
						this.m_nCursor[1].x = 0;
					}
				}
			}
		}
		else if ((this.m_nEvent & -(1) & 268435455) == 67329)
		{
			if ((int)(kes&16) != (int)(0) || cBtn4(this.m_nCursor[1].x))
			{
				if (this.m_nCursor[1].x == 0)
				{
					playSE(0);
					BtlEnd(this.m_nCursor[0].y);
				}
				else
				{
					idx = 0;
					while (idx < 200)
					{
						// The first owned item whose skill has etc 10 is the revival item. One is
						// used.
						if (m_nItemHave[idx] > 0 && m_nItem[idx].skl > 0 && m_nSkl[m_nItem[idx].skl].etc == 10)
						{
							break;
						}
						idx++;
					}
					if (idx < 200)
					{
						playSE(0);
						m_nItemHave[idx] = m_nItemHave[idx] - 1;
						idx = 0;
						while (idx < 10)
						{
							// The whole party is fully restored and its buffs reset, and ability
							// 29 and 42 buffs are set again as at battle start.
							if (m_nBtl[idx] != null && m_nBtl[idx].en == 0)
							{
								m_nBtl[idx].hp = m_nBtl[idx].mhp;
								m_nBtl[idx].mp = m_nBtl[idx].mmp;
								m_nBtl[idx].resetBuf();
								if (m_nBtl[idx].chkAbl(29))
								{
									m_nBtl[idx].setBuf(20, 1, 1, 0);
								}
								if (m_nBtl[idx].chkAbl(42))
								{
									m_nBtl[idx].setBuf(21, m_nBtl[idx].getAblA(42), 1, 0);
								}
							}
							idx++;
						}
						m_bAuto = false;
						playBGM(m_nBtlSound);
						this.m_nCursor[0].y = getBtlEnd();
						if (this.m_nCursor[0].y != 0)
						{
							this.m_nEvent = 268502784;
						}
						else
						{
							this.m_nEvent = 268501760;
						}
						BtlCnt = 0;
						idx = 0;
						while (idx < 10)
						{
							// The kind of the first living enemy is sent with the revival event.
							if (m_nBtl[idx] != null && m_nBtl[idx].en != 0 && m_nBtl[idx].hp > 0)
							{
								num = m_nBtl[idx].kind;
								ga_Send(ga_id[1] + num + ",1");
								break;
							}
							idx++;
						}
					}
					else
					{
						playSE(1);
					}
				}
			}
			else if (cBtn2(this.m_nCursor[1].x ^ 1))
			{
				playSE(2);
				this.m_nCursor[1].x = this.m_nCursor[1].x ^ 1;
			}
		}
		if (m_nMsgCnt > 0)
		{
			// Bit 65536 makes a message wait for a key or touch, while other messages count down
			// by one each frame.
			if ((m_nMsgCnt & 65536) != 0)
			{
				if ((int)(kes&16) != (int)(0) || cBtn0(0))
				{
					m_nMsgCnt = 0;
				}
			}
			else
			{
				m_nMsgCnt--;
			}
		}
	}

	/// <summary>
	/// Sends an analytics event only when the player agreed to it.
	/// </summary>
	public virtual void ga_Send(string ev)
	{
		if (m_nOpt.anal)
		{
			Binding.ga_send(ev);
		}
	}

	/// <summary>
	/// savet.dat holds one bool per title in m_nTitGet's order; a missing file means none earned.
	/// </summary>
	public virtual void loadTitGet()
	{
		System.IO.BinaryReader fi = getFileR("savet.dat");
		System.Int32 idx = (System.Int32)0;

		while (idx < m_nTitGet.Length)
		{
			m_nTitGet[idx] = idx < fi.BaseStream.Length && fi.ReadBoolean();
			idx++;
		}
	}
	public virtual void chkTitGet(int n) { throw new System.NotImplementedException("#7"); }
	public virtual void chkTitGet(int n, int v) { throw new System.NotImplementedException("#7"); }
	public virtual void MenuProc() { throw new System.NotImplementedException("#7"); }
	public virtual void drawMenu() { throw new System.NotImplementedException("#7"); }
}
