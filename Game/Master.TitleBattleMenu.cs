/*
 * Runs the title screen, the battle loop and the in-game menu as per-frame state machines keyed on
 * m_nEvent; each has a draw method that reads the same state and cursors (TitProc with drawTit,
 * MenuProc with drawMenu, BtlProc alone here). m_nEvent keeps a mode in bits 16-27, a screen in
 * bits 8-15 and a step in bits 0-7, and the higher bits lie outside the 0x0FFFFFFF mask, so a
 * state compares equal with or without them. The title's load screen reuses MenuProc and drawMenu
 * by swapping a stored menu state into m_nEvent around each call. Earned titles are kept in
 * savet.dat and passed on as achievements through the Bil calls, and ga_Send sends analytics only
 * when the player's option allows it.
 */
using System;
using UnityEngine;

public partial class Master : MonoBehaviour
{
	/// <summary>
	/// Runs one frame of the title flow picked by m_nEvent's group: 0x600 a notice that waits for
	/// input, 0x000 the opening and touch prompt, 0x100 the five-entry menu, 0x101 the fade into a
	/// new or continued game, 0x200 the load screen, 0x300 the quit prompt, 0x400 the options and
	/// 0x500 an external page. drawTit reads the same groups and counters, m_nCursor[0] and
	/// m_nAdjustTime, to draw each one.
	/// </summary>
	public virtual void TitProc()
	{
		// XORed into m_nOpt.ga0 to toggle the pending sign-in.
		bool flip = true;
		int idx = 0;

		// The low 28 bits of m_nEvent hold the state; masking with 0x0FFFFF00 keeps the state group and
		// drops the step number in the low byte, so 0x00000600 covers 0x00000600..0x000006FF.
		if ((m_nEvent & 0x0FFFFF00) == 0x00000600)
		{
			m_nAdjustTime += 1;
			// The counter climbs to 59 and stalls there: on reaching 60 it is put back to 59
			// unless a key or button 0 was pressed this frame. After input it runs on from 60 to
			// 80, the span in which drawTit draws the white fade.
			if (m_nAdjustTime == 60)
			{
				m_nAdjustTime-=1;
				if ((int)(kes&-1) != (int)(0) || cBtn0(0))
				{
					m_nAdjustTime+=1;
				}
			}

			if (m_nAdjustTime >= 80)
			{
				// At 80, 20 frames after the input, the opening starts at step 0.
				m_nAdjustTime = 0;
				m_nEvent = 0x10000000;
				key_cnsl = 2;
			}
		}
		else if ((m_nEvent & 0x0FFFFF00) == 0x00000000)
		{
			if ((m_nEvent & 0x0FFFFFFF) == 0x00000000)
			{
				// タイトルアニメ開始
				this.m_nCursor[0].x = 0;
				m_nEvent = 0x00000001;
			}
			else if ((m_nEvent & 0x0FFFFFFF) == 0x00000001)
			{
				// Step 1 uses cursor x as a frame counter. With m_bVDown, playVDown starts on the
				// first frame and x counts on from 1 past 30, about 31 frames. Otherwise x is set
				// to 30, so the increment below passes 30 at once and step 2 begins the same
				// frame. m_bResume also jumps ahead to 30.
				if (this.m_nCursor[0].x == 0)
				{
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
					m_nEvent = 0x00000002;
					this.m_nCursor[0].x = 0;
					playBGM(16);
				}
				else if (m_bResume)
				{
					this.m_nCursor[0].x = 30;
				}
			}
			else if ((m_nEvent & 0x0FFFFFFF) == 0x00000002)
			{
				// Cursor x now counts up to 60 and stays there. drawTit fades in from black over x
				// 0-9 and fades the logo in over x 30-60.
				if (this.m_nCursor[0].x < 60)
				{
					this.m_nCursor[0].x+=1;
				}

				if ((int)(kes&-1) != (int)(0) || cBtn0(0))
				{
					// 0x10000100 is group 0x100 with the high flag bit set. That bit lies outside the
					// 28-bit mask, so the state compares as 0x100 while the bit marks a freshly
					// entered state.
					m_nEvent = 0x10000100;
					this.m_nCursor[0].x = 0;
					// The menu opens on Continue, entry 1, when slot 3 (the slot Continue loads)
					// has a header, and on entry 0 otherwise; mx is the entry count the touch loop
					// below scans.
					if (this.m_nSHdr[3] != null)
					{
						this.m_nCursor[0].x = 1;
					};
					this.m_nCursor[0].mx = 5;
					Bil.Adv_View_On();
					adj_ga();
				};
			}
		}
		else if ((m_nEvent & 0x0FFFFFFF) == 0x00000100)
		{
			// Inputs are tested in a fixed order and only the first match acts this frame: 128
			// opens the quit prompt, 64 the external page (not while Bil.isClack holds), 16 or
			// cBtn4 on the current row the chosen entry, keys 1 and 2 move the cursor, then the
			// sign-in and achievement buttons, then touches on other rows.
			if ((int)(kes&128) != (int)(0))
			{
				playSE(1);
				m_nEvent = 0x10000300;
				this.m_nCursor[0].y = 0;
				Bil.Adv_View_Off();
			}
			else if ((int)(kes&64) != (int)(0))
			{
				if (!Bil.isClack())
				{
					playSE(0);
					m_nEvent = 0x10000500;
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
					// New game and Continue share step 0x101, without the high bit. It fades for
					// 12 frames and then branches on cursor x.
					m_nEvent = 0x00000101;
					m_nAdjustTime = 0;
					Bil.Adv_View_Off();
				}
				else if (this.m_nCursor[0].x == 1)
				{
					if (this.m_nSHdr[3] != null)
					{
						playSE(0);
						m_nEvent = 0x00000101;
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
						m_nEvent = 0x10000200;
						// 0x00030900 is the menu state the load screen runs under. Group 0x200 switches
						// m_nEvent to this value around every MenuProc and drawMenu call.
						m_nCursor[0].etc = 0x00030900;
						// The slot list opens on the last slot saved to. etc 1 marks it as opened
						// from the title, so MenuProc leaves cancel on the slot list to group
						// 0x200 below.
						this.m_nCursor[1].x = m_nOpt.file;
						this.m_nCursor[1].mx = 4;
						this.m_nCursor[1].etc = 1;
						// Resource flags are set and cleared as a batch and take effect in
						// readRLF. Flag 23 goes on and 27 goes off while the menu screen shows,
						// and each cancel path reverses both.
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
					m_nEvent = 0x10000400;
					this.m_nCursor[1].y = this.m_nCursor[1].x = 0;
					this.m_nCursor[1].my = 7;
					// Options use a 7-row list with 5 rows shown, so mx = 7 - 5 + 1 = 3 scroll
					// positions. The clamp keeps at least one position when my is under 5.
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
				// Key 1 adds 4 and key 2 adds 1, both mod 5, so the cursor wraps: from entry 0 key
				// 1 gives 4, and from entry 4 key 2 gives 0.
				this.m_nCursor[0].x = (this.m_nCursor[0].x+((int)(ker&2) == (int)(0) ? 4 : 1)) % 5;
			}
			else if (cBtn0(10))
			{
				// サインイン
				if (ga_sign == m_nOpt.ga)
				{
					// The toggle is taken only while the sign-in state matches m_nOpt.ga. ga0 is
					// flipped, adj_ga applies it by signing in or out, and the options are saved
					// at once.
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
				// A touch on any row except the current one moves the cursor there; the first such
				// row in order wins.
				idx = 0;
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
		else if ((m_nEvent & 0x0FFFFFFF) == 0x00000101)
		{
			m_nAdjustTime+=1;
			if (m_nAdjustTime >= 12)
			{
				if (this.m_nCursor[0].x == 1)
				{
					// Continue loads slot 3 and resumes the scene saved in cursor 5's etc.
					// MenuProc's slot load follows the same steps, but it also runs load_CP, reads
					// a record, and sends any other mode to 0x10050000.
					datLoad(3);
					resetRLF();
					// The top bits of the saved cursor 5 etc pick the resume state: 0x00020000 for the
					// field, 0x00040000 for the map view and 0x00050000 for the other view. Any other
					// value leaves m_nEvent at 0x00000101.
					if ((m_nCursor[5].etc & 0x0FFF0000) == 0x00020000)
					{
						m_nAdjustTime = 0;
						m_nEvent = 0x20020000;
						setRLF(24);
					}
					else if ((m_nCursor[5].etc & 0x0FFF0000) == 0x00040000)
					{
						m_nEvent = 0x10040000;
						setWML(5, true);
						setRLF(21);
						setRLF(6);
						idx = 0;
						// Flags 169 to 198 are all set for the 0x00040000 resume.
						while (idx < 30)
						{
							setRLF(169+idx);
							idx++;
						}
						setRLF(17);
						setRLF(18);
					}
					else if ((m_nCursor[5].etc & 0x0FFF0000) == 0x00050000)
					{
						m_nEvent = 0x10050000;
						setRLF(29);
					}
					// m_byMsgBack is -1 after a new game and adds no flag; a value of 0 or more
					// turns on flag 39 plus that value.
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
					// A new game resets progress: flags, counters, time, money, and the six
					// characters from m_nCharaIni, whose names are copied to m_stNameList entries
					// 1-6.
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
						// Party slots hold character indices, or -1 when empty. The new party is
						// characters 0 and 2 in slots 0 and 1, and the other four slots stay
						// empty.
						m_nFile[idx] = -1;
						setCParaEq(idx);
						idx++;
					}

					m_nFile[0] = 0;
					m_nFile[1] = 2;
					idx = 0;
					while (idx < 200)
					{
						m_nItemHave[idx] = 0;
						idx++;
					}

					// Objects from index 2 on are destroyed and their entries cleared; entries 0
					// and 1 stay.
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
					m_nItemHave[0] = 10;
					m_nItemHave[11] = 5;
					m_nItemHave[34] = 3;
					Plr.transform.position = new UnityEngine.Vector3(0, 0.5f, 2);
					beginScrM(0);
					readScrM();
					m_nEvent = 0x20020000;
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
		else if ((m_nEvent & 0x0FFFFF00) == 0x00000200)
		{
			idx = 0;
			// Cancel works only on the top load screen, 0x00030900, and not inside the menu's
			// sub-steps. idx=1 skips the menu step for that frame.
			if (m_nCursor[0].etc == 0x00030900 && (int)(kes&65568) != 0)
			{
				// 取消
				playSE(1);
				m_nEvent = 0x10000100;
				resetRLF(23);
				setRLF(27);
				readRLF();
				Bil.Adv_View_On();
				idx = 1;
			}
			if (idx == 0)
			{
				// For the call, m_nEvent takes the menu state stored in cursor 0's etc, so
				// MenuProc runs its save and load screens unchanged. drawTit makes the same swap
				// around drawMenu.
				this.m_nEvent = this.m_nCursor[0].etc;
				MenuProc();
				// If MenuProc left for a game scene (field, map view or the other view), that
				// state is kept. Otherwise the new menu state is stored back in etc and the title
				// group is restored.
				if (m_nEvent != 0x20020000 && m_nEvent != 0x10040000 && m_nEvent != 0x10050000)
				{
					this.m_nCursor[0].etc = this.m_nEvent;
					m_nEvent = 0x10000200;
				}
			}
		}
		else if ((m_nEvent & 0x0FFFFF00) == 0x00000300)
		{
			if ((int)(kes&16) != (int)(0) || cBtn4(this.m_nCursor[0].y))
			{
				// 決定ボタン
				if (this.m_nCursor[0].y == 1)
				{
					// Entry 1 quits the application and entry 0 returns to the menu. Keys 4 and 8,
					// or a touch on the other button, toggle between the two by XOR with 1.
					UnityEngine.Application.Quit();
				}
				else
				{
					playSE(0);
					m_nEvent = 0x10000100;
					Bil.Adv_View_On();
				}
			}
			else if ((int)(ker&12) != (int)(0) || cBtn2(this.m_nCursor[0].y ^ 1))
			{
				playSE(2);
				this.m_nCursor[0].y = this.m_nCursor[0].y ^ 1;
			}
		}
		else if ((m_nEvent & 0x0FFFFF00) == 0x00000400)
		{
			// オプション
			TsqrProc();
			// TsqrProc has already run this frame. Cancel (any of bits 0x10020) applies pending
			// sign-in and analytics changes through adj_ga, then saves the options before the menu
			// returns.
			if ((int)(kes&65568) != (int)(0))
			{
				// 取消
				playSE(1);
				m_nEvent = 0x10000100;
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
		else if ((m_nEvent & 0x0FFFFF00) == 0x00000500)
		{
			// The low byte is a frame step that stops at 10. Step 1 swaps in the page texture's
			// flags for the language. From step 6 input is read, and the block at the end of this
			// branch pulls the step back to 5 whenever it is 6 and the group is still 0x500. So
			// the step holds at 6 until decide: decide raises it to 7, the pull-back leaves 6, and
			// the next frame's increment reaches 7.
			if ((this.m_nEvent & 255) < 10)
			{
				m_nEvent ++;
			};
			idx = this.m_nEvent & 255;
			if (idx == 1)
			{
				resetRLF(27);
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
					m_nEvent = 0x00000100;
					Bil.Adv_View_On();
				}
				else if ((int)(kes&16) != (int)(0) || cBtn4(0))
				{
					// 決定
					if (idx == 6)
					{
						playSE(0);
						ga_Send(ga_id[8]);
						// fb_th_stat of -1 marks the attempt as running. fb_th sets it to 0 or 1,
						// and the block below waits for that from step 7 on.
						this.fb_th_stat = -1;
						SendMessage("fb_th", SendMessageOptions.DontRequireReceiver);
						this.m_nEvent+=1;
					}
				}
				if (idx == 6 && (m_nEvent & 0x0FFFFF00) == 0x00000500)
				{
					this.m_nEvent-=1;
				}
			}
			// Steps 7 to 10 wait for fb_th. Once it reports, the flags are swapped back and the
			// title menu returns.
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
				m_nEvent = 0x00000100;
				Bil.Adv_View_On();
			}
		}
	}

	/// <summary>
	/// Opens the language's first address through Bil.jumpWeb and polls Bil.web_r every 0.1 s. A
	/// value of 0 ends with fb_th_stat 0, a positive value falls back to the second address, and a
	/// negative value keeps waiting. For the second address, positive sets 1 and zero sets 0. The
	/// loop runs at most 149 times (++tries &lt; 150), about 15 s, and a status still at -1 after
	/// that becomes 1.
	/// </summary>
	public virtual System.Collections.IEnumerator fb_th()
	{
		int tries = 0;	// 試行回数
		int step = 0;	// 内部状態

		while (++tries < 150)
		{
			if (step == 0)
			{
				Bil.jumpWeb((Lang != 0 ? "fb://profile/100000000000001" : "fb://profile/100000000000002"));
				step++;
			}
			else if (step == 1)
			{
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
		if (fb_th_stat < 0)
		{
			fb_th_stat = 1;
		};
	}

	/// <summary>
	/// Applies the pending option values. ga0 goes into ga, signing achievements in or out only
	/// when the value changed. anal0 goes into anal, and the new value is passed to Bil.ga_ad only
	/// when it changed. Callers set ga0 or anal0 first and call this before saving the options.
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

	/// <summary>
	/// While signed in, sends the unlock again for every earned title among entries 0-49.
	/// </summary>
	public virtual void adj_ga_ul()
	{
		int idx = 0;

		if (m_nOpt.ga)
		{
			idx = 0;
			while (idx < 50)
			{
				if (m_nTit[idx] != null && m_nTitGet[idx])
				{
					Bil.Achievements_unlock(m_nTit[idx].id);
				};
				idx++;
			}
		}
	}

	/// <summary>
	/// Clears both the applied and the pending sign-in flags without calling Achievements_out.
	/// </summary>
	public virtual void adj_ga_us()
	{
		m_nOpt.ga = m_nOpt.ga0 = false;
	}

	public virtual void drawTit()
	{
		int idx = 0;
		float val = 0;
		bool active = false;
		bool hasSave = false;
		UnityEngine.Color[] cols = new UnityEngine.Color[]{new UnityEngine.Color(0.4f, 0.667f, 0.804f), new UnityEngine.Color(0.3f, 0.5f, 0.603f, 0.5f), new UnityEngine.Color(0, 0, 0), new UnityEngine.Color(0, 0, 0, 0.5f)};
		if ((m_nEvent & 0x0FFFFF00) == 0x00000000 || (m_nEvent & 0x0FFFFF00) == 0x00000100 || (m_nEvent & 0x0FFFFF00) == 0x00000300)
		{
			drawTex(27);
			setTxtSize(TXT_SIZE * 0.8f);
			drawStr("(C)2014 PRIRITEC/PrireTo", (float)600, (float)680, 12, cols[0], cols[2]);
			setTxtSize(TXT_SIZE);
			// val is the logo's alpha. It is 1 on the menu and quit screens. In the opening it
			// stays 0 until cursor x reaches 30, then it is (x - 30) / 30, for example 0.5 at x =
			// 45, and 1 at 60, where x stops.
			val = 1f;
			if ((m_nEvent & 0x0FFFFF00) == 0x00000000)
			{
				val = 0;
				if ((m_nEvent & 0x0FFFFFFF) == 0x00000000 || (m_nEvent & 0x0FFFFFFF) == 0x00000001)
				{
					fRect(new UnityEngine.Color(0, 0, 0, 1));
				}
				else
				{
					// The prompt blinks on a 1.2 s cycle: full alpha for 0.6 s, then a linear fade
					// (0.5 at 0.9 s into the cycle), then full again at the next cycle.
					drawStr("TOUCH SCREEN", 600, 400, 12, new UnityEngine.Color(0.4f, 0.667f, 0.804f, (UnityEngine.Time.time % 1.2f <= 0.6f ? 1 : 2 - UnityEngine.Time.time % 1.2f / 0.6f)));
					if (this.m_nCursor[0].x < 10)
					{
						// フェードイン
						fRect(new UnityEngine.Color(0, 0, 0, 1 - this.m_nCursor[0].x / 10f));
					}
					else if (this.m_nCursor[0].x >= 30)
					{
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
		if ((m_nEvent & 0x0FFFFF00) == 0x00000600)
		{
			fRect(new UnityEngine.Color(0, 0, 0));
			setCol(1, 1, 1, 1);
			drawStr(Lang != 0 ? rstr_ja.__rstr__ [55] : rstr_en.__rstr__ [55], 600, 108, 12);
			drawStrEx(Lang != 0 ? rstr_ja.__rstr__ [56] : rstr_en.__rstr__ [56], 348, 168, 504);
			drawExcStr();
			// Follows TitProc's group 0x600. The cursor mark shows while the counter stalls at 59.
			// After input the white cover grows by 1/15 per frame from 60 and is full at 75, five
			// frames before TitProc leaves at 80.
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
		else if ((m_nEvent & 0x0FFFFF00) == 0x00000000)
		{
			setBtn();
		}
		else if ((m_nEvent & 0x0FFFFF00) == 0x00000100)
		{
			active = (m_nEvent & 0x0FFFFFFF) == 0x00000100;
			hasSave = this.m_nSHdr[3] != null;
			// The highlight bar sits on row x at 370 + 62x. While the menu takes input it pulses
			// from 0.75 down to 0.25 each second; during the 0x101 fade it stays at 0.25. Continue
			// and Load use the dim colors when slot 3 is empty.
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
					// Row buttons 0-4 are set only while the menu takes input, and they match the
					// cBtn2 and cBtn4 numbers TitProc reads.
					setBtn(idx, 600, 370+idx*62, Lang != 0 ? 300 : 350, 62, 12);
					idx++;
				}
				if (!Bil.isClack())
				{
					ComL(Cfb_);
				}
			}
			// The sign-in button's x is the screen's right edge in the 720-high layout less 60,
			// but never left of 1080. When signed in it is 240 wide with the sign-out label, and
			// achievements button 11 sits below it; when signed out it is an 80-by-80 icon.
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

			if ((m_nEvent & 0x0FFFFFFF) == 0x00000101)
			{
				fRect(new UnityEngine.Color(0, 0, 0, m_nAdjustTime / 12f));
			}
		}
		else if ((m_nEvent & 0x0FFFFF00) == 0x00000200)
		{
			// The same swap as in TitProc's group 0x200, so drawMenu sees the stored menu state.
			this.m_nEvent = this.m_nCursor[0].etc;
			drawMenu();
			m_nEvent = 0x10000200;
		}
		else if ((m_nEvent & 0x0FFFFF00) == 0x00000300)
		{
			drawYN(Lang != 0 ? rstr_ja.__rstr__ [63] : rstr_en.__rstr__ [63], this.m_nCursor[0].y);
		}
		else if ((m_nEvent & 0x0FFFFF00) == 0x00000400)
		{
			drawTex(30, 600, 0, Screen.width * 720.0f / SCR_SCL, (float)720, 4);
			drawTsqr();
			fRect(-(OFFSET_X)*720/SCR_SCL, 669, Screen.width*720.0f/SCR_SCL, 51, new UnityEngine.Color(0, 0, 0));
			drawOption(1);
		}
		else if ((m_nEvent & 0x0FFFFF00) == 0x00000500)
		{
			// From step 1 the page texture is drawn. A black cover fades out over steps 0-4 with
			// alpha 1 - step/5 (0.4 at step 3). Then come the two text lines and the pulsing
			// button 0 that TitProc reads with cBtn4(0).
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
			ComR(Cesc);
		}
		else if ((m_nEvent & 0x0FFFFF00) == 0x00000700)
		{
			fRect(new UnityEngine.Color(0, 0, 0));
		}
	}

	/// <summary>
	/// Runs one battle frame. It ticks BtlCnt and the effect and shake timers, then handles the
	/// step in groups 0x10100-0x10700 (start, camera approach, turn choice, commands, actions, end
	/// check, result), and last the message counter. BtlCnt is incremented before the step runs, so
	/// after a reset to 0 the next step sees 1 on its first frame.
	/// </summary>
	public virtual void BtlProc()
	{
		int idx = 0;
		int num = 0;
		UnityEngine.Vector3 pos;

		BtlCnt++;
		if (!(m_nEffTime <= 0))
		{
			// Both timers count down by m_deltaTime and clamp at 0.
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
			// The shake is the camera's y offset t² · sin(2π · 10.5 · t), with t the time left.
			// That gives 10.5 swings per second whose size shrinks as t falls: at most 0.25 when t
			// = 0.5, and 0 at t = 0.
			pos.y = 1 * m_nVibTime * m_nVibTime * Mathf.Sin(m_nVibTime * 10.5f * 2 * 3.1415927f);
			plr_v.transform.localPosition = pos;
		}
		BNumProc();
		// Key 64 turns auto battle off in any step except the start.
		if ((m_nEvent & 0x0FFFFF00) != 0x00010100 && m_bAuto && (int)(kes&64) != 0)
		{
			playSE(1);
			m_bAuto = false;
		}
		if ((m_nEvent & 0x0FFFFF00) == 0x00010100)
		{
			// With m_nML_f the start waits. At step 1, objects 2-99 get setAct false, object 1 is
			// destroyed, and the player's position and rotation are stored. Once the step passes
			// m_nML_dl, BtlInit runs and the camera is pulled back to z -5. Without m_nML_f,
			// BtlInit runs at once.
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
		else if ((m_nEvent & 0x0FFFFF00) == 0x00010200)
		{
			pos = plr_v.transform.localPosition;
			// The camera moves forward 0.25 per frame from -5 and reaches 0 at BtlCnt 20. There it
			// is set exactly to 0 and the turn choice begins.
			pos.z = BtlCnt * 0.25f - 5f;
			plr_v.transform.localPosition = pos;
			if (BtlCnt >= 20)
			{
				pos = plr_v.transform.localPosition;
				pos.z = 0;
				plr_v.transform.localPosition = pos;
				m_nEvent = 0x10010300;
				BtlCnt = 0;
			}
		}
		else if ((m_nEvent & 0x0FFFFF00) == 0x00010300)
		{
			// On the step's first frame ActRate runs. On the next, chkAct decides for the actor in
			// cursor x. A party member (en 0) gets command screen 0x10401 with 7 rows, or
			// PC_AutoProc under auto. An enemy goes to 0x10010400, and an actor that can't act
			// goes straight to the action step 0x10501.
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
							m_nEvent = 0x00010401;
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
						m_nEvent = 0x10010400;
					}
				}
				else
				{
					m_nEvent = 0x00010501;
				}
				BtlCnt = 0;
			}
		}
		else if ((m_nEvent & 0x0FFFFF00) == 0x00010400)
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
		else if ((m_nEvent & 0x0FFFFF00) == 0x00010500)
		{
			BtlActProc();
		}
		else if ((m_nEvent & 0x0FFFFF00) == 0x00010600)
		{
			// getBtlEnd writes the outcome into cursor y; 0 goes back to the turn choice.
			this.m_nCursor[0].y = getBtlEnd();
			if (this.m_nCursor[0].y != 0)
			{
				m_nEvent = 0x10010700;
				BtlCnt = 0;
			}
			else
			{
				m_nEvent = 0x10010300;
				BtlCnt = 0;
			}
		}
		else if ((m_nEvent & 0x0FFFFFFF) == 0x00010700)
		{
			// The result step uses BtlCnt as a timeline. Below 256 it waits while a voice plays
			// (the decrement cancels this frame's increment), then sets outcome 1's voice and BGM
			// and jumps to 256, while other outcomes jump to 341. 256-285 is a 30-frame pause,
			// 286-341 the level-up display, and past 341 any input goes on.
			if (BtlCnt < 256)
			{
				if (isVPlaying())
				{
					BtlCnt--;
				}
				else if (this.m_nCursor[0].y == 1)
				{
					playBGM(14);
					// Outcome 1's voice comes from bcmd_.user when that is a living party member
					// with a file. Otherwise one living party member is picked at random.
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
								// rnd's result is used as a 0-based index among eligible members.
								// With members 0, 2 and 3 eligible and a result of 1, the count
								// goes from 1 to 0 at member 0 and from 0 to -1 at member 2, so
								// member 2 speaks.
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
				// LvUpProc's second value is BtlCnt - 286, which runs 0 to 55. Decide after 286
				// jumps BtlCnt to 341, so that value becomes 55 at once.
				LvUpProc(55, BtlCnt - 256 - 30);
			}
			else if (BtlCnt > 341)
			{
				if ((int)(kes&-1) != (int)(0) || cBtn0(0))
				{
					// Outcome 2 outside battle type 2 offers a two-button choice (0x10701) instead
					// of ending.
					if (this.m_nCursor[0].y != 2 || BtlType == 2)
					{
						BtlEnd(this.m_nCursor[0].y);
					}
					else
					{
						m_nEvent = 0x00010701;
						this.m_nCursor[1].x = 0;
					}
				}
			}
		}
		else if ((m_nEvent & 0x0FFFFFFF) == 0x00010701)
		{
			if ((int)(kes&16) != (int)(0) || cBtn4(this.m_nCursor[1].x))
			{
				// Button 0 ends the battle with outcome 2. Button 1 uses the first held item whose
				// skill has etc 10: one is taken, every party member gets full HP and MP, buffs
				// are reset and those from abilities 29 and 42 are set again, auto turns off, the
				// battle BGM restarts and the end check runs again. Without such an item the
				// choice is refused.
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
							m_nEvent = 0x10010700;
						}
						else
						{
							m_nEvent = 0x10010300;
						}
						BtlCnt = 0;
						idx = 0;
						// The analytics event carries the kind of the first living enemy.
						while (idx < 10)
						{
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
			else if ((int)(ker&12) != (int)(0) || cBtn2(this.m_nCursor[1].x ^ 1))
			{
				playSE(2);
				this.m_nCursor[1].x = this.m_nCursor[1].x ^ 1;
			}
		}
		// A count with bit 0x10000 stays until decide; without that bit it counts down by one per
		// frame to 0.
		if (m_nMsgCnt > 0)
		{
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
		int idx = 0;

		while (idx < m_nTitGet.Length)
		{
			// Each bool is one byte, so idx is compared with the stream length. A shorter file
			// leaves the later titles false without reading past its end.
			m_nTitGet[idx] = idx < fi.BaseStream.Length && fi.ReadBoolean();
			idx++;
		}
	}
	/// <summary>
	/// A title is earned once, when the value its callers count reaches the title's p: wins for
	/// titles 0-2, 34 and 35, escapes for 3 and 4, skill proficiency for 7, the party's best level
	/// for 8-11 and 42, money for 19; the others count the value passed with them.
	/// </summary>
	public virtual void chkTitGet(int n)
	{
		int i;
		int v = m_nCounter.Get(19);

		if (n == 3 || n == 4) v = m_nCounter.Get(20);
		if (n == 19) v = m_nMoney;
		// For titles 7-11 and 42, v is rebuilt as a maximum over 30 values. These are the levels
		// of the characters in party slots 0-5 (i < 6, slot not -1), or for title 7 the five skill
		// points of each of six characters, with i / 5 choosing the character and i % 5 the skill:
		// i = 13 gives character 2, skill 3.
		if (n == 7 || (n >= 8 && n <= 11) || n == 42) for (v = i = 0; i < 30; i++)
		{
			if (n != 7 && i < 6 && m_nFile[i] >= 0 && m_nChara[m_nFile[i]].getLv() > v) v = m_nChara[m_nFile[i]].getLv();
			if (n == 7 && m_nChara[i / 5].sklp[i % 5] > v) v = m_nChara[i / 5].sklp[i % 5];
		}
		chkTitGet(n, v);
	}

	public virtual void chkTitGet(int n, int v)
	{
		int i;
		System.IO.BinaryWriter fo;

		// Nothing happens for a missing title, one already earned, or a value below its p;
		// otherwise the whole earned table is rewritten.
		if (m_nTit[n] == null || m_nTitGet[n] || v < m_nTit[n].p) return;
		m_nTitGet[n] = true;
		// The earned titles are kept apart from the save slots, so they last across games.
		fo = getFileW("savet.dat");
		for (i = 0; i < m_nTitGet.Length; i++) fo.Write(m_nTitGet[i]);
		fo.Close();
		if (m_nOpt.ga) Bil.Achievements_unlock(m_nTit[n].id);
	}

	/// <summary>
	/// The menu of mode 3. The screen is m_nEvent bits 8-15: 1 main, 2 items, 3 equipment, 4 skills,
	/// 5 status, 6 titles, 7 options, 8 save, 9 load; bits 0-7 are its step. m_nCursor[2] and [3]
	/// hold the lists, [4] the party member, and save and load touch only [1]. m_nCursor[1].etc
	/// tells who opened save or load: 0 this menu, 1 the title or the chapter save, 2 the shop;
	/// with 1 or 2 the caller handles cancel on the slot list.
	/// </summary>
	public virtual void MenuProc()
	{
		int i;
		int j;
		int k;
		int n;
		int r;
		int e;
		bool f = false;
		CPara c = null;
		SPara s;

		TsqrProc();
		n = m_nEvent & 0x0fffffff;
		// The party member: up and down while picking who takes an item, left, right or the arrows
		// on the other screens.
		if (n == 0x30202 || n == 0x30301 || n == 0x30400 || n == 0x30500)
		{
			// k is the member step. While picking who takes an item, key 2 gives +1 and key 1
			// gives -1; on the other screens, key 8 or button 21 gives +1 and key 4 or button 20
			// gives -1. A touch on one of the four shown party rows sets k to its distance from
			// the current member, and buttons 8 and 9 scroll the four-row window.
			k = 0;
			if (n == 0x30202 && (ker & 0x3) != 0) k = ((ker & 0x2) != 0) ? 1 : -1;
			if (n != 0x30202 && ((ker & 0xc) != 0 || cBtn0(20) || cBtn0(21))) k = ((ker & 0x8) != 0 || cBtn0(21)) ? 1 : -1;
			for (i = 0; n == 0x30202 && i < 4 && k == 0; i++)
				if (m_nCursor[4].x + i < m_nCursor[4].my && m_nCursor[4].x + i != m_nCursor[4].y && cBtn2(i)) k = m_nCursor[4].x + i - m_nCursor[4].y;
			if (cBtn0(8) && m_nCursor[4].x > 0) m_nCursor[4].x--;
			if (cBtn0(9) && m_nCursor[4].x < m_nCursor[4].mx - 1) m_nCursor[4].x++;
			if (k != 0)
			{
				playSE(2);
				// The member wraps over my: with 3 members and y at 2, +1 gives (2 + 1 + 3) % 3 =
				// 0. The window top x then moves so y stays within x..x+3. A change ends the
				// frame; on equipment it returns to 0x30300 to rebuild the new member's slots, and
				// on skills it resets the list cursor.
				m_nCursor[4].y = (m_nCursor[4].y + k + m_nCursor[4].my) % m_nCursor[4].my;
				if (m_nCursor[4].y < m_nCursor[4].x) m_nCursor[4].x = m_nCursor[4].y;
				if (m_nCursor[4].y > m_nCursor[4].x + 3) m_nCursor[4].x = m_nCursor[4].y - 3;
				if (n == 0x30301) m_nEvent = 0x30300;
				if (n == 0x30400) m_nCursor[2].y = 0;
				return;
			}
		}
		// c is the selected member's character, looked up through party slot cursor 4's y, for
		// every screen from picking who takes an item through status.
		if (n >= 0x30202 && n < 0x30600) c = m_nChara[m_nFile[m_nCursor[4].y]];
		if (n == 0x30100)
		{
			if ((kes & 0x10020) != 0)
			{
				// Closing goes back to the scene the menu was opened from.
				playSE(1);
				m_nEvent = m_nCursor[5].etc;
				resetRLF(22);
				resetRLF(23);
				resetRLF(25);
				if ((m_nEvent & 0x0fff0000) == 0x20000)
				{
					setRLF(24);
					cmr.camera.enabled = true;
					if (plr_v != null) plr_v.camera.enabled = true;
				}
				else if ((m_nEvent & 0x0fff0000) == 0x40000)
				{
					// The world map's list was dropped when the menu opened.
					setWML(5, false);
					setRLF(21);
					setRLF(6);
					for (i = 0; i < 30; i++) setRLF(169 + i);
				}
				else
				{
					setRLF(29);
					if (m_byMsgBack >= 0) setRLF(39 + m_byMsgBack);
				}
				readRLF();
			}
			else if ((kes & 0x10) != 0 || cBtn4(10 + m_nCursor[0].x))
			{
				// Entries 0-3 open screens 2-5, entry 4 the options and entry 5 the save.
				playSE(0);
				// Example: entry 4 gives 0x30200 + 5 · 0x100 = 0x30700. Each screen opens on the
				// first member and at the top of a 5-row list.
				m_nEvent = 0x30200 + (m_nCursor[0].x + ((m_nCursor[0].x >= 4) ? 1 : 0)) * 0x100;
				m_nCursor[4].y = m_nCursor[4].x = 0;
				m_nCursor[2].y = m_nCursor[2].x = 0;
				m_nCursor[2].my = 5;
				m_nCursor[2].mx = 1;
				if (m_nCursor[0].x == 2)
				{
					// The skill icons.
					setRLF(22);
					readRLF();
				}
				if (m_nCursor[0].x == 4)
				{
					m_nCursor[1].y = m_nCursor[1].x = m_nCursor[1].etc = 0;
					m_nCursor[1].my = 5;
					m_nCursor[1].mx = 1;
				}
				if (m_nCursor[0].x == 5)
				{
					// Save opens on the last slot used. etc 0 makes cancel on the slot list return
					// to this menu.
					m_nCursor[1].x = m_nOpt.file;
					m_nCursor[1].mx = 4;
					m_nCursor[1].etc = 0;
				}
			}
			else if ((ker & 0x3) != 0)
			{
				playSE(2);
				// Key 1 adds 5 and key 2 adds 1, mod 6, so the cursor wraps over the six entries.
				m_nCursor[0].x = (m_nCursor[0].x + ((ker & 0x2) == 0 ? 5 : 1)) % 6;
			}
			else for (i = 0; i < 6; i++) if (i != m_nCursor[0].x && cBtn2(10 + i))
			{
				playSE(2);
				m_nCursor[0].x = i;
				break;
			}
		}
		else if (n == 0x30200 || n == 0x30600 || n == 0x30300)
		{
			// Builds the list: the items held, the titles earned or not hidden, or the member's
			// weapon, jewel slots and two accessories.
			m_nBuf = new int[200];
			for (i = k = 0; i < 200 && n != 0x30300; i++)
				if ((n == 0x30200) ? (m_nItem[i] != null && m_nItemHave[i] > 0) : (i < 50 && m_nTit[i] != null && (m_nTitGet[i] || !m_nTit[i].h)))
					m_nBuf[k++] = i;
			if (n == 0x30300) k = 3 + c.wsln;
			// j is the number of rows shown: 4 for equipment, 6 for items and titles. mx counts
			// scroll positions, so 10 items give 10 - 6 + 1 = 5. The cursor and window top are
			// then clamped into the new list, which can shrink after an item runs out, and the
			// step moves on to the list's input step.
			j = (n == 0x30300) ? 4 : 6;
			m_nCursor[2].my = k;
			m_nCursor[2].mx = (k > j) ? k - j + 1 : 1;
			if (m_nCursor[2].y >= k) m_nCursor[2].y = (k > 0) ? k - 1 : 0;
			if (m_nCursor[2].x > m_nCursor[2].y) m_nCursor[2].x = m_nCursor[2].y;
			if (m_nCursor[2].x > m_nCursor[2].mx - 1) m_nCursor[2].x = m_nCursor[2].mx - 1;
			m_nEvent = n + 1;
		}
		else if (n == 0x30201 || n == 0x30301 || n == 0x30302 || n == 0x30400 || n == 0x30601)
		{
			// j picks the cursor: 3 for the list of what fits a slot, else 2. k is the number of
			// rows shown: 6 for items and titles, 5 for skills, 4 for equipment. Cancel goes up
			// one level.
			j = (n == 0x30302) ? 3 : 2;
			k = (n == 0x30201 || n == 0x30601) ? 6 : ((n == 0x30400) ? 5 : 4);
			if ((kes & 0x10020) != 0)
			{
				playSE(1);
				m_nEvent = (n == 0x30302) ? 0x30301 : ((n == 0x30601) ? 0x30500 : 0x30100);
			}
			else if ((kes & 0x10) != 0 || cBtn4(m_nCursor[j].y - m_nCursor[j].x))
			{
				r = m_nCursor[2].y;
				// An item is used only if bit 1 of its us is set and it has a skill; the member
				// who takes it is then picked. On the item list anything else is refused with
				// sound 1, and on the skill and title lists decide does nothing.
				if (n == 0x30201 && m_nCursor[2].my > 0 && (m_nItem[m_nBuf[r]].us & 1) != 0 && m_nItem[m_nBuf[r]].skl >= 0)
				{
					playSE(0);
					m_nEvent = 0x30202;
				}
				else if (n == 0x30301)
				{
					// What the slot takes: a style of the weapon, or nothing (-1) and the jewels
					// or the accessories held.
					m_nBuf = new int[201];
					// m_nBuf has 201 entries, room for the -1 plus one per item index. Slot 0
					// lists weapon styles 0-3 that have a name at c.wlv. An empty list is refused
					// with sound 1 and the slot list stays.
					k = 0;
					for (i = 0; i < 4 && r == 0; i++) if (c.getWN(c.wlv, i) != string.Empty) m_nBuf[k++] = i;
					if (r > 0) m_nBuf[k++] = -1;
					for (i = 0; i < 200 && r > 0; i++)
						if (m_nItem[i] != null && m_nItemHave[i] > 0 && ((r <= c.wsln) ? m_nItem[i].jem : m_nItem[i].eq) >= 0) m_nBuf[k++] = i;
					m_nCursor[3].y = m_nCursor[3].x = 0;
					m_nCursor[3].my = k;
					m_nCursor[3].mx = (k > 4) ? k - 4 + 1 : 1;
					playSE((k > 0) ? 0 : 1);
					if (k > 0) m_nEvent = 0x30302;
				}
				else if (n == 0x30302)
				{
					// The item taken off goes back to the bag and the one put on leaves it.
					playSE(0);
					// i is the chosen entry: a style index for slot 0, otherwise an item index or
					// -1. k is the item now in the slot, -1 for none.
					i = m_nBuf[m_nCursor[3].y];
					if (r == 0) c.cst = i;
					else
					{
						k = (r <= c.wsln) ? c.wslot[r - 1] : ((r == c.wsln + 1) ? c.acc0 : c.acc1);
						if (k >= 0) m_nItemHave[k]++;
						if (i >= 0) m_nItemHave[i]--;
						if (r <= c.wsln) c.wslot[r - 1] = i;
						else if (r == c.wsln + 1) c.acc0 = i;
						else c.acc1 = i;
					}
					// setCParaEq is called with the member's character index after the change, and
					// the slot list shows again.
					setCParaEq(m_nFile[m_nCursor[4].y]);
					m_nEvent = 0x30301;
				}
				else if (n == 0x30201) playSE(1);
			}
			else if ((ker & 0x3) != 0)
			{
				playSE(2);
				ListCursorProc(j, k);
			}
			else ListTouchProc(j, k, k * ((n == 0x30400) ? 100 : 80));
		}
		else if (n == 0x30202)
		{
			if ((kes & 0x10020) != 0)
			{
				playSE(1);
				m_nEvent = 0x30201;
			}
			else if ((kes & 0x10) != 0 || cBtn4(m_nCursor[4].y - m_nCursor[4].x))
			{
				// The item's skill acts as in battle: the base value times (power plus each
				// element by the member's resistance) / 100 is taken off; the heal element's
				// resistance of -100 turns it into a gain. A use that changes nothing is refused.
				i = m_nBuf[m_nCursor[2].y];
				s = m_nSkl[m_nItem[i].skl];
				j = c.hp;
				k = c.mp;
				if (s.etc == 1)
				{
					c.hp = c.mhp;
					c.mp = c.mmp;
				}
				else
				{
					// Example: base 2 (max HP 400), pow 0, and 30 in the heal element against a
					// resistance of -100. That gives r = 30 · -100 / 100 = -30, then 400 · -30 /
					// 100 = -120, so HP rises by 120, capped at max. Skill etc 1 skips this and
					// fills HP and MP.
					r = s.pow;
					for (e = 0; e < 6; e++) r += s.elm[e] * c.r[e] / 100;
					r = new int[] {c.atk, c.mag, c.mhp, c.mmp, 100}[s.@base] * r / 100;
					if (s.to == 0) c.hp = System.Math.Max(0, System.Math.Min(c.mhp, c.hp - r));
					if (s.to == 1) c.mp = System.Math.Max(0, System.Math.Min(c.mmp, c.mp - r));
				}
				if (c.hp == j && c.mp == k) playSE(1);
				else
				{
					playSE(0);
					// When the last one is used, the list is rebuilt from 0x30200.
					if (--m_nItemHave[i] <= 0) m_nEvent = 0x30200;
				}
			}
		}
		else if (n == 0x30500)
		{
			if ((kes & 0x10020) != 0)
			{
				playSE(1);
				m_nEvent = 0x30100;
			}
			else if ((kes & 0x40) != 0)
			{
				// Key 64 on status opens the title list at its top; cancel there returns to
				// status.
				playSE(0);
				m_nCursor[2].y = m_nCursor[2].x = 0;
				m_nEvent = 0x30600;
			}
		}
		else if (n == 0x30700)
		{
			if ((kes & 0x10020) != 0)
			{
				playSE(1);
				adj_ga();
				m_nOpt.Save();
				m_nEvent = 0x30100;
			}
			else OptionProc(1);
		}
		else if ((n & 0xff) == 0)
		{
			// Save (0x30800) or load (0x30900): pick a slot. AUTO can't be written, an empty slot
			// can't be read, and a used slot asks first.
			if ((kes & 0x10020) != 0 && m_nCursor[1].etc == 0)
			{
				playSE(1);
				m_nEvent = 0x30100;
			}
			else if ((kes & 0x10) != 0 || cBtn4(m_nCursor[1].x))
			{
				if ((n == 0x30800) ? m_nCursor[1].x == 3 : m_nSHdr[m_nCursor[1].x] == null) playSE(1);
				else if (m_nSHdr[m_nCursor[1].x] == null) f = true;
				else
				{
					playSE(0);
					m_nCursor[1].y = 0;
					m_nEvent = n + 1;
				}
			}
			else if ((ker & 0x3) != 0)
			{
				playSE(2);
				// Key 1 adds 3 and key 2 adds 1, mod 4, so the cursor wraps over the four slots.
				m_nCursor[1].x = (m_nCursor[1].x + ((ker & 0x2) == 0 ? 3 : 1)) % 4;
			}
			else for (i = 0; i < 4; i++) if (i != m_nCursor[1].x && cBtn2(i))
			{
				playSE(2);
				m_nCursor[1].x = i;
				break;
			}
		}
		else if ((n & 0xff) == 1)
		{
			// The right button, 1, is yes.
			if ((kes & 0x10020) != 0 || (((kes & 0x10) != 0 || cBtn4(m_nCursor[1].y)) && m_nCursor[1].y == 0))
			{
				// Cancel, or decide on the left button 0, returns to the slot list. Decide on 1
				// writes the save through f, or starts the load fade at 0x30902 with the counter
				// at 0.
				playSE(1);
				m_nEvent = n - 1;
			}
			else if ((kes & 0x10) != 0 || cBtn4(m_nCursor[1].y))
			{
				if (n == 0x30801) f = true;
				else
				{
					playSE(0);
					m_nAdjustTime = 0;
					m_nEvent = 0x30902;
				}
			}
			else if ((ker & 0xc) != 0 || cBtn2(m_nCursor[1].y ^ 1))
			{
				playSE(2);
				m_nCursor[1].y ^= 1;
			}
		}
		else if (n == 0x30802)
		{
			if (kes != 0 || cBtn0(0))
			{
				// The chapter save goes back to its slot list, whose cancel asks to return to the title.
				playSE(0);
				m_nEvent = (m_nCursor[1].etc == 0) ? 0x30100 : 0x30800;
			}
		}
		else if (++m_nAdjustTime > 12)
		{
			// The load runs the frame after the fade, once "now loading..." is drawn, and resumes
			// the saved scene as the title's Continue does.
			load_CP();
			wws_merchandise = loadRecPRIRITEC("PRIRITEC_ME");
			// datLoad reads the chosen slot, and the scene to resume is read from cursor 5's etc
			// afterwards. Any mode other than 0x20000 and 0x40000 resumes as 0x10050000.
			datLoad(m_nCursor[1].x);
			resetRLF();
			if ((m_nCursor[5].etc & 0x0fff0000) == 0x20000)
			{
				m_nAdjustTime = 0;
				m_nEvent = 0x20020000;
				setRLF(24);
			}
			else if ((m_nCursor[5].etc & 0x0fff0000) == 0x40000)
			{
				m_nEvent = 0x10040000;
				setWML(5, true);
				setRLF(21);
				setRLF(6);
				for (i = 0; i < 30; i++) setRLF(169 + i);
				setRLF(17);
				setRLF(18);
			}
			else
			{
				m_nEvent = 0x10050000;
				setRLF(29);
			}
			if (m_byMsgBack >= 0) setRLF(39 + m_byMsgBack);
			readRLF();
			PViewPar = 0;
			cmr.camera.enabled = true;
			if (plr_v != null) plr_v.camera.enabled = true;
			beginScrE(3);
			readScrE();
		}
		if (f)
		{
			// Both save paths end here. The slot is written and remembered in m_nOpt.file, so the
			// next save or title load opens on it, and the options are saved before the done
			// message 0x30802.
			playSE(0);
			datSave(m_nCursor[1].x);
			m_nOpt.file = m_nCursor[1].x;
			m_nOpt.Save();
			m_nEvent = 0x30802;
		}
	}

	/// <summary>
	/// Draws the menu state MenuProc runs, reading the same cursors. It also draws the title's load
	/// screen when drawTit swaps the stored state into m_nEvent.
	/// </summary>
	public virtual void drawMenu()
	{
		int i;
		int j;
		int k;
		int e;
		int h;
		int it;
		int sel = -1;
		int n;
		float y;
		string nm;
		string num;
		string str = null;
		CPara c = null;

		n = m_nEvent & 0x0fffffff;
		drawTex(30, 600, 0, Screen.width * 720.0f / SCR_SCL, (float)720, 4);
		drawTsqr();
		fRect(-(OFFSET_X)*720/SCR_SCL, 669, Screen.width*720.0f/SCR_SCL, 51, new Color(0, 0, 0));
		if (n >= 0x30800)
		{
			// Save and load, for this menu and for the title, the chapter save and the shop.
			drawSave(m_nCursor[1].x, (n & 0xff) == 0, n < 0x30900);
			if ((n & 0xff) == 1) drawYN(Lang != 0 ? rstr_ja.__rstr__[(n < 0x30900) ? 102 : 104] : rstr_en.__rstr__[(n < 0x30900) ? 102 : 104], m_nCursor[1].y);
			if ((n & 0xff) < 2) ComR(Cesc);
			if (n == 0x30802)
			{
				drawCmnt(Lang != 0 ? rstr_ja.__rstr__[103] : rstr_en.__rstr__[103], 600, 360);
				setBtn();
			}
			if (n == 0x30902) fRect(new Color(0, 0, 0, m_nAdjustTime / 12f));
			return;
		}
		if (n >= 0x30700)
		{
			drawOption(1);
			return;
		}
		// The party on the left. The member a screen shows is lit; while it is picked to take an
		// item it pulses and the others stay bright.
		if (n >= 0x30202 && n < 0x30600) c = m_nChara[m_nFile[m_nCursor[4].y]];
		drawCStat((c != null) ? 1 << m_nCursor[4].y : 0, n == 0x30202, (c != null && n != 0x30202) ? 0 : 0x3f, n == 0x30202);
		ComR(Cesc);
		if (n == 0x30100)
		{
			drawMenuList(m_nCursor[0].x, 6, 0, 0, true);
			setTxtSize(TXT_SIZE * 5 / 6);
			for (i = 0; i < 6; i++) drawStr(Lang != 0 ? rstr_ja.__rstr__[105 + i] : rstr_en.__rstr__[105 + i], 720+80, 167+6+i*86, 8);
			setTxtSize(TXT_SIZE);
			drawMT();
			return;
		}
		// The panel on the right with the screen's title, as drawMenuList draws it.
		k = ((n >> 8) & 0xff) - 1;
		fRect(720+33, 88+6, -OFFSET_X*720/SCR_SCL+Screen.width*720/SCR_SCL-753, 549, new Color(1, 1, 1, 0.129f));
		drawMat(720+33, 112, m_l_tit_len[k]+36, 36, new Color(1, 1, 1, 0.5f));
		drawTex(23, 720+39, 112, 8, 96, 322+k*26, m_l_tit_len[k], 25);
		if (c != null && n != 0x30202)
		{
			// The arrows are buttons 20 and 21, which MenuProc reads to step to the previous and
			// next member. They are hidden while picking who takes an item.
			drawCur(1060, 112, 2, true);
			setBtn(20, 1060, 112, 70, 70, 12);
			drawCur(1150, 112, 3, true);
			setBtn(21, 1150, 112, 70, 70, 12);
		}
		if (n == 0x30500)
		{
			// Status shows the seven getPara values 62 apart, with the weapon name as the bottom
			// text, plus the hint for the title key.
			for (i = 0; i < 7; i++)
			{
				drawAIco(800, 180 + i * 62, i);
				drawStr(c.getPara(i) + string.Empty, 1000, 180 + i * 62, 9);
			}
			str = c.getWN();
			ComL(Ctit);
		}
		else if ((n & 0xff) != 0 || n == 0x30400)
		{
			// The list rows: an icon, the name and a number.
			j = (n == 0x30302) ? 3 : 2;
			e = (n == 0x30400) ? 5 : ((n >= 0x30300 && n < 0x30400) ? 4 : 6);
			h = (n == 0x30400) ? 100 : 80;
			// The highlight sits on the cursor's row in the window at 150 + h/2 + (y - x)·h. With
			// h 80, cursor 5 and top 2 that is 150 + 40 + 240 = 430. It pulses from 0.6 down to
			// 0.1 each second.
			drawMat(753, 150 + h / 2 + (m_nCursor[j].y - m_nCursor[j].x) * h, 400, h - 16, new Color(1, 1, 1, 0.6f - Time.time % 1 * 0.5f));
			setTxtSize(TXT_SIZE * 5 / 6);
			// Rows stop at e or at the list's end. it is the item a row shows, -1 for none, and
			// the name defaults to a dash.
			for (i = 0; i < e && m_nCursor[j].x + i < m_nCursor[j].my; i++)
			{
				k = m_nCursor[j].x + i;
				y = 150 + h / 2 + i * h;
				it = -1;
				nm = "-";
				num = string.Empty;
				if (n == 0x30201 || n == 0x30202) it = m_nBuf[k];
				if (n == 0x30601)
				{
					nm = m_nTit[m_nBuf[k]].nm;
					if (k == m_nCursor[j].y) str = m_nTit[m_nBuf[k]].exp;
				}
				if (n == 0x30301 && k == 0) nm = c.getWN();
				if (n == 0x30301 && k > 0) it = (k <= c.wsln) ? c.wslot[k - 1] : ((k == c.wsln + 1) ? c.acc0 : c.acc1);
				if (n == 0x30302 && m_nCursor[2].y == 0) nm = c.getWN(c.wlv, m_nBuf[k]);
				if (n == 0x30302 && m_nCursor[2].y > 0) it = m_nBuf[k];
				if (n == 0x30400 && c.skl[k] >= 0 && m_nSkl[c.skl[k]] != null)
				{
					drawSklIco(c.skl[k], 805, y, k == m_nCursor[j].y);
					nm = m_nSkl[c.skl[k]].nm;
					num = c.sklp[k] + string.Empty;
					if (k == m_nCursor[j].y) str = m_nSkl[c.skl[k]].exp;
				}
				if (it >= 0)
				{
					drawIIco(785, y, m_nItem[it].ico);
					nm = m_nItem[it].nm;
					if (n != 0x30301) num = m_nItemHave[it] + string.Empty;
					if (k == m_nCursor[j].y) str = m_nItem[it].exp;
				}
				// sel keeps the cursor row's item for drawJemAbl.
				if (k == m_nCursor[j].y) sel = it;
				// Titles not yet earned are drawn grey.
				drawStr(nm, (n == 0x30400) ? 865 : 810, y, 8, (n == 0x30601 && !m_nTitGet[m_nBuf[k]]) ? new Color(0.5f, 0.5f, 0.5f) : new Color(1, 1, 1), new Color(0, 0, 0), 280);
				drawStr(num, 1140, y, 9);
				// No row buttons are set while picking who takes an item, because MenuProc then
				// reads button numbers 0-3 as party rows.
				if (n != 0x30202) setBtn(i, 753, y, 400, h, 8);
			}
			setTxtSize(TXT_SIZE);
			drawVScrBar(1165, 150, e * h, j, e);
			// The jewel's abilities, with the member's points against the most any ability needs.
			if (n == 0x30301 || n == 0x30302) drawJemAbl(sel, m_nFile[m_nCursor[4].y]);
		}
		// str is the text for the entry under the cursor, or the weapon name on status, drawn in
		// the bottom bar.
		if (str != null)
		{
			drawTex(16, 172, 695, 8, 1, 41, 67, 19);
			setTxtSize(TXT_SIZE * 11 / 18);
			drawStr(str, 259, 695, 8, 763);
			setTxtSize(TXT_SIZE);
		}
	}
}
