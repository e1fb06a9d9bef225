/*
 * Runs one frame of the script interpreter, dispatching on m_byScriptStatus. Status 3 waits for a
 * message to be advanced, status 2 counts down a delay, statuses 4 and 5 run choice menus, status
 * 6 steps an event through PayProc, and status 9 scrolls a view. Most exits write a result into
 * counter slot 0 (or jump m_nScriptPos), set the status back to 1 and call readScrE to continue
 * reading the script. Before dispatch, any running wipe ramps PViewPar. The hold-repeat timer
 * m_fMsgT is shared between frames.
 */
using UnityEngine;

public partial class Master : MonoBehaviour
{
	public virtual void ScriptProc()
	{
		// n is scratch throughout: an advance flag, a loop index and a result code, depending on
		// the branch.
		int n = 0;
		// A wipe runs while its counter c is non-negative; each frame derives PViewPar from c and
		// then counts c down.
		if (m_nWipeParam.c >= 0)
		{
			if (m_nWipeParam.tp == 5)
			{
				// Type 5 ramps PViewPar up as c falls. For example, c=7 gives 1-6/6=0, c=4 gives
				// 0.5, and c=1 or 0 gives 1.
				PViewPar = ((m_nWipeParam.c <= 0) ? (1.0f) : (1 - (m_nWipeParam.c - 1) / 6f));
			}
			if (m_nWipeParam.tp == 6)
			{
				// Type 6 is the mirror ramp: c=7 gives 1, c=4 gives 0.5, and c=1 or 0 gives 0.
				PViewPar = ((m_nWipeParam.c <= 0) ? (0) : ((m_nWipeParam.c - 1) / 6f));
			}
			// The decrement comes after use, so the c=0 frame still applies the end value. Only
			// then does c reach -1, which sets tp to -1, and later frames skip the block.
			if ((m_nWipeParam.c = m_nWipeParam.c - 1) < 0)
			{
				m_nWipeParam.tp = -1;
			}
		}
		// Releasing button 49 clears the hold timer, so the next hold starts the initial delay
		// again.
		if (!cBtn2(49))
		{
			m_fMsgT = -1;
		}
		int i;
		if (m_byScriptStatus == 3)
		{
			// In the message wait, bit 16 of ker alone is enough to advance.
			n = (((int)ker & 16) == 0) ? (0) : (1);
			if (cBtn2(49))
			{
				// A negative timer means this is the first held frame. It arms a 3-unit delay, and
				// only cBtn0(49,false) can advance on that frame.
				if (!(m_fMsgT >= 0))
				{
					m_fMsgT = 3;
					if (cBtn0(49, false))
					{
						n |= 1;
					}
				}
				else
				{
					// The timer counts down by m_deltaTime. The first repeat fires once it drops
					// below 0. Each fire reloads it to 100.5, so later repeats fire when it falls
					// into the open range 90 to 100. That is about every 0.5 units of held time:
					// with deltaTime 0.25, 100.5 goes to 100.25, then 100.0, then 99.75, which
					// fires.
					m_fMsgT = (float)((m_fMsgT - m_deltaTime));
					if (m_fMsgT < 0 || (!(m_fMsgT <= 90) && !(m_fMsgT >= 100)))
					{
						m_fMsgT = 100.5f;
						n |= 1;
					}
				}
			}
			// An advance, or m_nOpt.str being set, acts even without a press.
			if ((n == 1) || (m_nOpt.str))
			{
				// An advance only reads on once m_bMsgDraw is false. While it is true, the same
				// input clears it and zeroes m_nStringPos instead. So with m_nOpt.str set,
				// m_bMsgDraw is cleared on the first frame with no press needed.
				if (!m_bMsgDraw)
				{
					if (n == 1)
					{
						m_byScriptStatus = 1;
						readScrE();
					}
				}
				else
				{
					m_nStringPos = 0;
					m_bMsgDraw = false;
				}
			}
			else
			{
				if (m_bMsgDraw)
				{
					// With no advance, cntChar keeps working on the first message string while
					// m_bMsgDraw holds.
					cntChar(m_stMsg[0]);
				}
			}
		}
		else
		{
			if (m_byScriptStatus == 2)
			{
				// The delay is decremented before the test, so m_nAdjustTime=1 calls readScrE on
				// this frame, and any value of 0 or below does too.
				if ((m_nAdjustTime -= 1) <= 0)
				{
					readScrE();
				}
			}
			else
			{
				if (m_byScriptStatus == 4)
				{
					// Any of ker bits 1, 2, 4 and 8 takes the frame. Only bits 4 and 8 toggle x
					// with x^1 (0 and 1 swap), so bits 1 and 2 just block confirm and touch here.
					if (((int)ker & 15) != 0)
					{
						if (((int)ker & 12) != 0)
						{
							playSE(2);
							m_nCursor[1].x = m_nCursor[1].x ^ 1;
						}
					}
					else
					{
						// Confirming jumps the script to the position stored for the chosen entry.
						// Then m_nScriptParam is dropped, so it must be set up again before the
						// next status-4 menu.
						if (((int)kes & 16) != 0 || cBtn4(m_nCursor[1].x))
						{
							playSE(0);
							m_nScriptPos = m_nScriptParam[m_nCursor[1].x];
							m_nScriptParam = null;
							m_byScriptStatus = 1;
							readScrE();
						}
						else
						{
							// The touch scan skips the entry already selected, so touching the
							// current entry makes no sound.
							n = 0;
							while (n < m_nCursor[1].mx)
							{
								if (m_nCursor[1].x != n && cBtn2(n))
								{
									playSE(2);
									m_nCursor[1].x = n;
									break;
								}
								n += 1;
							}
						}
					}
				}
				else
				{
					if (m_byScriptStatus == 5)
					{
						// Kind 0 is a two-entry choice that reports x^1, so entry 0 gives 1 and
						// entry 1 gives 0.
						if (m_nCursor[5].etc == 0)
						{
							if (((int)kes & 16) != 0 || cBtn4(m_nCursor[5].x))
							{
								playSE(0);
								m_nCounter.Set(0, m_nCursor[5].x ^ 1);
								m_byScriptStatus = 1;
								readScrE();
							}
							else
							{
								if (((int)ker & 12) != 0 || cBtn2(m_nCursor[5].x ^ 1))
								{
									playSE(2);
									m_nCursor[5].x = m_nCursor[5].x ^ 1;
								}
							}
						}
						else
						{
							if (m_nCursor[5].etc == 1)
							{
								// On confirm, each path leaves a code in n, which goes into
								// counter slot 0.
								if (((int)kes & 16) != 0 || cBtn4(m_nCursor[5].x))
								{
									playSE(0);
									if (m_nCursor[5].y == 0)
									{
										// Entry x>0 is turned into the index of the x-th slot
										// among 0 to 5 whose getInParam(1,0,n) is 1. For example,
										// x=2 with matching slots 0, 3 and 4 counts down at slot 0
										// and then breaks at slot 3, so n=3. The loop consumes
										// m_nCursor[5].x, and with too few matches n ends at 6.
										if (m_nCursor[5].x > 0)
										{
											m_nCursor[5].x = m_nCursor[5].x - 1;
											n = 0;
											while (n < 6)
											{
												if (getInParam(1, 0, n) == 1)
												{
													if ((m_nCursor[5].x = m_nCursor[5].x - 1) < 0)
													{
														break;
													}
												}
												n += 1;
											}
										}
										else
										{
											// Entry 0 reports 20.
											n = 20;
										}
									}
									else
									{
										if (m_nCursor[5].x == 1)
										{
											// With y non-zero, only entry 1 searches. If the
											// current object's n is at most 2, it looks in slots 1
											// and 2 for the value n+1; otherwise it looks in slots
											// 3 to 5 for n-1. A match at slot s reports 10+s, e.g.
											// 12. A miss leaves n at 3 or 6.
											if (m_nObj[m_nNowObjectNo].n <= 2)
											{
												n = 1;
												while (n <= 2)
												{
													if (getInParam(1, 0, n) == m_nObj[m_nNowObjectNo].n + 1)
													{
														n = 10 + n;
														break;
													}
													n += 1;
												}
											}
											else
											{
												n = 3;
												while (n <= 5)
												{
													if (getInParam(1, 0, n) == m_nObj[m_nNowObjectNo].n - 1)
													{
														n = 10 + n;
														break;
													}
													n += 1;
												}
											}
										}
										else
										{
											n = 20;
										}
									}
									m_nCounter.Set(0, n);
									m_byScriptStatus = 1;
									readScrE();
								}
								else
								{
									if (((int)ker & 12) != 0)
									{
										playSE(2);
										// Bit 8 steps forward and bit 4 steps back, by adding mx-1
										// modulo mx. For example, mx=4 and x=0 stepping back gives
										// (0+3)%4=3.
										m_nCursor[5].x = (m_nCursor[5].x + (((int)ker & 8) == 0 ? (m_nCursor[5].mx - 1) : (1))) % m_nCursor[5].mx;
									}
									else
									{
										if (((int)ker & 2) != 0)
										{
											// With mx of 2, bits 2 and 1 do nothing. Above 4, they
											// play the sound but leave x unchanged.
											if (m_nCursor[5].mx > 2)
											{
												playSE(2);
											}
											if (m_nCursor[5].mx == 3)
											{
												// With three entries this cycles 0→2→1→0, and the ker & 1
												// branch below cycles the reverse, 0→1→2→0.
												m_nCursor[5].x = m_nCursor[5].x >> 1 | (~m_nCursor[5].x ^ m_nCursor[5].x << 1) & 2;
											}
											if (m_nCursor[5].mx == 4)
											{
												// With four entries this cycles 0→2→1→3→0, and the ker & 1
												// branch below cycles the reverse, 0→3→1→2→0.
												m_nCursor[5].x = m_nCursor[5].x ^ (m_nCursor[5].x >> 1 | 2);
											}
										}
										else
										{
											if (((int)ker & 1) != 0)
											{
												if (m_nCursor[5].mx > 2)
												{
													playSE(2);
												}
												if (m_nCursor[5].mx == 3)
												{
													m_nCursor[5].x = (m_nCursor[5].x & 1) << 1 | ~(m_nCursor[5].x >> 1 ^ m_nCursor[5].x) & 1;
												}
												if (m_nCursor[5].mx == 4)
												{
													m_nCursor[5].x = m_nCursor[5].x ^ 3 ^ m_nCursor[5].x >> 1 & 1;
												}
											}
											else
											{
												// The touch scan only covers entries below mx and
												// skips the current one.
												n = 0;
												while (n < m_nCursor[5].mx)
												{
													if (n != m_nCursor[5].x && cBtn2(n))
													{
														playSE(2);
														m_nCursor[5].x = n;
														break;
													}
													n += 1;
												}
											}
										}
									}
								}
							}
							else
							{
								if (m_nCursor[5].etc == 2)
								{
									// In kind 2, rows 0 and 2 are the same inverted two-way choice
									// as kind 0.
									if (m_nCursor[5].y == 0 || m_nCursor[5].y == 2)
									{
										if (((int)kes & 16) != 0 || cBtn4(m_nCursor[5].x))
										{
											playSE(0);
											m_nCounter.Set(0, m_nCursor[5].x ^ 1);
											m_byScriptStatus = 1;
											readScrE();
										}
										else
										{
											if (((int)ker & 12) != 0 || cBtn2(m_nCursor[5].x ^ 1))
											{
												playSE(2);
												m_nCursor[5].x = m_nCursor[5].x ^ 1;
											}
										}
									}
									else
									{
										if (m_nCursor[5].y == 1)
										{
											if (((int)kes & 16) != 0 || cBtn4(m_nCursor[5].x))
											{
												playSE(0);
												// The three-entry row reports (x+2)%3: entry 0 gives
												// 2, 1 gives 0, and 2 gives 1.
												m_nCounter.Set(0, (m_nCursor[5].x + 2) % 3);
												m_byScriptStatus = 1;
												readScrE();
											}
											else
											{
												if (((int)ker & 12) != 0)
												{
													playSE(2);
													// Stepping back adds 2 modulo 3, e.g. 0 goes to 2.
													m_nCursor[5].x = (m_nCursor[5].x + (((int)ker & 8) == 0 ? (2) : (1))) % 3;
												}
												else
												{
													if (((int)ker & 2) != 0)
													{
														playSE(2);
														// These are the same three-entry cycles as in kind
														// 1: 0→2→1→0 here, and the reverse on bit 1.
														m_nCursor[5].x = m_nCursor[5].x >> 1 | (~m_nCursor[5].x ^ m_nCursor[5].x << 1) & 2;
													}
													else
													{
														if (((int)ker & 1) != 0)
														{
															playSE(2);
															m_nCursor[5].x = (m_nCursor[5].x & 1) << 1 | ~(m_nCursor[5].x >> 1 ^ m_nCursor[5].x) & 1;
														}
														else
														{
															n = 0;
															while (n < 3)
															{
																if (n != m_nCursor[5].x && cBtn2(n))
																{
																	playSE(2);
																	m_nCursor[5].x = n;
																	break;
																}
																n += 1;
															}
														}
													}
												}
											}
										}
									}
								}
								else
								{
									if (m_nCursor[5].etc == 3)
									{
										// Kind 3 translates the entry like kind 1 row 0, but over
										// getInParam(1,1,n) for slots 0 to 2. Entry 0 gives 20,
										// and too few matches leave n at 3.
										if (((int)kes & 16) != 0 || cBtn4(m_nCursor[5].x))
										{
											playSE(0);
											if (m_nCursor[5].x > 0)
											{
												m_nCursor[5].x = m_nCursor[5].x - 1;
												n = 0;
												while (n < 3)
												{
													if (getInParam(1, 1, n) == 1)
													{
														if ((m_nCursor[5].x = m_nCursor[5].x - 1) < 0)
														{
															break;
														}
													}
													n += 1;
												}
											}
											else
											{
												n = 20;
											}
											m_nCounter.Set(0, n);
											m_byScriptStatus = 1;
											readScrE();
										}
										else
										{
											if (((int)ker & 12) != 0)
											{
												playSE(2);
												m_nCursor[5].x = (m_nCursor[5].x + (((int)ker & 8) == 0 ? (m_nCursor[5].mx - 1) : (1))) % m_nCursor[5].mx;
											}
											else
											{
												if (((int)ker & 2) != 0)
												{
													if (m_nCursor[5].mx > 2)
													{
														playSE(2);
													}
													if (m_nCursor[5].mx == 3)
													{
														m_nCursor[5].x = m_nCursor[5].x >> 1 | (~m_nCursor[5].x ^ m_nCursor[5].x << 1) & 2;
													}
													if (m_nCursor[5].mx == 4)
													{
														m_nCursor[5].x = m_nCursor[5].x ^ (m_nCursor[5].x >> 1 | 2);
													}
												}
												else
												{
													if (((int)ker & 1) != 0)
													{
														if (m_nCursor[5].mx > 2)
														{
															playSE(2);
														}
														if (m_nCursor[5].mx == 3)
														{
															m_nCursor[5].x = (m_nCursor[5].x & 1) << 1 | ~(m_nCursor[5].x >> 1 ^ m_nCursor[5].x) & 1;
														}
														if (m_nCursor[5].mx == 4)
														{
															m_nCursor[5].x = m_nCursor[5].x ^ 3 ^ m_nCursor[5].x >> 1 & 1;
														}
													}
													else
													{
														n = 0;
														while (n < m_nCursor[5].mx)
														{
															if (n != m_nCursor[5].x && cBtn2(n))
															{
																playSE(2);
																m_nCursor[5].x = n;
																break;
															}
															n += 1;
														}
													}
												}
											}
										}
									}
									else
									{
										if (m_nCursor[5].etc == 4)
										{
											// Kind 4 has two steps. Row 0 picks one of four fixed
											// entries, and the other row confirms it with a yes/no
											// cursor kept in mx.
											if (m_nCursor[5].y == 0)
											{
												if (((int)kes & 16) != 0 || cBtn4(m_nCursor[5].x))
												{
													playSE(0);
													// The pick is held in counter slot 6. mx is reset to
													// 0 so the confirm step opens on entry 0. Row 0
													// navigation uses the constant 4, so reusing mx does
													// not disturb it.
													m_nCounter.Set(6, m_nCursor[5].x);
													m_nCursor[5].mx = 0;
													m_nCursor[5].y = 1;
												}
												else
												{
													if (((int)ker & 12) != 0)
													{
														playSE(2);
														m_nCursor[5].x = (m_nCursor[5].x + (((int)ker & 8) == 0 ? (3) : (1))) % 4;
													}
													else
													{
														if (((int)ker & 2) != 0)
														{
															playSE(2);
															m_nCursor[5].x = m_nCursor[5].x ^ (m_nCursor[5].x >> 1 | 2);
														}
														else
														{
															if (((int)ker & 1) != 0)
															{
																playSE(2);
																m_nCursor[5].x = m_nCursor[5].x ^ 3 ^ m_nCursor[5].x >> 1 & 1;
															}
															else
															{
																n = 0;
																while (n < 4)
																{
																	if (n != m_nCursor[5].x && cBtn2(n))
																	{
																		playSE(2);
																		m_nCursor[5].x = n;
																		break;
																	}
																	n += 1;
																}
															}
														}
													}
												}
											}
											else
											{
												if (((int)kes & 16) != 0 || cBtn4(m_nCursor[5].mx))
												{
													playSE(0);
													// Entry 0 of the confirm step returns to row 0 with
													// the previous x still selected.
													if (m_nCursor[5].mx == 0)
													{
														m_nCursor[5].y = 0;
													}
													else
													{
														// The second ga_id part is chosen by the stored
														// pick, so picks 0 to 3 use ga_id[35] to ga_id[38].
														ga_Send(ga_id[11] + ga_id[35 + m_nCounter.Get(6)]);
														m_byScriptStatus = 1;
														// resetRLF(29) and readRLF run before readScrE, so
														// that work is done before the script reads on.
														resetRLF(29);
														readRLF();
														readScrE();
													}
												}
												else
												{
													if (((int)ker & 12) != 0 || cBtn2(m_nCursor[5].mx ^ 1))
													{
														playSE(2);
														m_nCursor[5].mx = m_nCursor[5].mx ^ 1;
													}
												}
											}
										}
										else
										{
											if (m_nCursor[5].etc == 5)
											{
												if (((int)kes & 16) != 0 || cBtn4(m_nCursor[5].x))
												{
													playSE(0);
													n = m_nCursor[5].x;
													// Kind 5 reports the entry index, except that the
													// last entry reports 20.
													if (m_nCursor[5].x == m_nCursor[5].mx - 1)
													{
														n = 20;
													}
													m_nCounter.Set(0, n);
													m_byScriptStatus = 1;
													readScrE();
												}
												else
												{
													if (((int)ker & 12) != 0)
													{
														playSE(2);
														m_nCursor[5].x = (m_nCursor[5].x + (((int)ker & 8) == 0 ? (m_nCursor[5].mx - 1) : (1))) % m_nCursor[5].mx;
													}
													else
													{
														if (((int)ker & 2) != 0)
														{
															playSE(2);
															// Entries form two interleaved columns, even and
															// odd. Going past the end wraps to the top of the
															// other column: with mx=5, x=3 becomes 5 and goes to
															// 0, while x=4 becomes 6 and goes to 1.
															m_nCursor[5].x = m_nCursor[5].x + 2;
															if (m_nCursor[5].x >= m_nCursor[5].mx)
															{
																m_nCursor[5].x = (m_nCursor[5].x % 2 != 0) ? 0 : (1);
															}
														}
														else
														{
															if (((int)ker & 1) != 0)
															{
																playSE(2);
																// Going before the start wraps to the last entry of
																// the other column: with mx=5, x=0 becomes -2 and (3
																// is odd) goes to 3, while x=1 becomes -1 and goes
																// to 4. Adding mx keeps the modulo operand
																// non-negative.
																m_nCursor[5].x = m_nCursor[5].x - 2;
																if (m_nCursor[5].x < 0)
																{
																	m_nCursor[5].x = m_nCursor[5].mx - ((m_nCursor[5].x + m_nCursor[5].mx) % 2 != 0 ? (2) : (1));
																}
															}
															else
															{
																n = 0;
																while (n < m_nCursor[5].mx)
																{
																	if (n != m_nCursor[5].x && cBtn2(n))
																	{
																		playSE(2);
																		m_nCursor[5].x = n;
																		break;
																	}
																	n += 1;
																}
															}
														}
													}
												}
											}
											else
											{
												if (m_nCursor[5].etc == 6)
												{
													// Kind 6 is a two-way choice that reports x itself,
													// unlike kinds 0 and 2.
													if (((int)kes & 16) != 0 || cBtn4(m_nCursor[5].x))
													{
														playSE(0);
														m_nCounter.Set(0, m_nCursor[5].x);
														m_byScriptStatus = 1;
														readScrE();
													}
													else
													{
														if (((int)ker & 12) != 0 || cBtn2(m_nCursor[5].x ^ 1))
														{
															playSE(2);
															m_nCursor[5].x = m_nCursor[5].x ^ 1;
														}
													}
												}
												else
												{
													if (m_nCursor[5].etc == 7)
													{
														// Kind 7 is staged by m_nCursor[0].x. Stage 0 is a
														// two-column list that reports x, with no special
														// last entry; stage 1 picks an m_nOrbPres row; stage
														// 2 confirms it.
														if (m_nCursor[0].x == 0)
														{
															if (((int)kes & 16) != 0 || cBtn4(m_nCursor[5].x))
															{
																playSE(0);
																m_nCounter.Set(0, m_nCursor[5].x);
																m_byScriptStatus = 1;
																readScrE();
															}
															else
															{
																if (((int)ker & 12) != 0)
																{
																	playSE(2);
																	m_nCursor[5].x = (m_nCursor[5].x + (((int)ker & 8) == 0 ? (m_nCursor[5].mx - 1) : (1))) % m_nCursor[5].mx;
																}
																else
																{
																	if (((int)ker & 2) != 0)
																	{
																		playSE(2);
																		m_nCursor[5].x = m_nCursor[5].x + 2;
																		if (m_nCursor[5].x >= m_nCursor[5].mx)
																		{
																			m_nCursor[5].x = (m_nCursor[5].x % 2 != 0) ? 0 : (1);
																		}
																	}
																	else
																	{
																		if (((int)ker & 1) != 0)
																		{
																			playSE(2);
																			m_nCursor[5].x = m_nCursor[5].x - 2;
																			if (m_nCursor[5].x < 0)
																			{
																				m_nCursor[5].x = m_nCursor[5].mx - ((m_nCursor[5].x + m_nCursor[5].mx) % 2 != 0 ? (2) : (1));
																			}
																		}
																		else
																		{
																			n = 0;
																			while (n < m_nCursor[5].mx)
																			{
																				if (n != m_nCursor[5].x && cBtn2(n))
																				{
																					playSE(2);
																					m_nCursor[5].x = n;
																					break;
																				}
																				n += 1;
																			}
																		}
																	}
																}
															}
														}
														else
														{
															if (m_nCursor[0].x == 1)
															{
																// Bits 0x10020 of kes cancel the exchange and report
																// 0.
																if (((int)kes & 0x10020) != 0)
																{
																	playSE(1);
																	m_nCounter.Set(0, 0);
																	m_byScriptStatus = 1;
																	readScrE();
																}
																else
																{
																	// The touch target is y-x, while the chosen row is
																	// m_nOrbPres[y].
																	if (((int)kes & 16) != 0 || cBtn4(m_nCursor[5].y - m_nCursor[5].x))
																	{
																		playSE(0);
																		// Each row holds an item index in Get(0) and an
																		// amount in Get(1). An amount above
																		// getInParam(2,0,17) reports 1.
																		if (m_nOrbPres[m_nCursor[5].y].Get(1) > getInParam(2, 0, 17))
																		{
																			m_nCounter.Set(0, 1);
																			m_byScriptStatus = 1;
																			readScrE();
																		}
																		else
																		{
																			// An item already held at exactly 99 reports 2.
																			if (m_nItemHave[m_nOrbPres[m_nCursor[5].y].Get(0)] == 99)
																			{
																				m_nCounter.Set(0, 2);
																				m_byScriptStatus = 1;
																				readScrE();
																			}
																			else
																			{
																				// Otherwise the yes/no stage opens on entry 0.
																				m_nCursor[0].x = 2;
																				m_nCursor[0].mx = 0;
																			}
																		}
																	}
																	else
																	{
																		if (((int)ker & 15) != 0)
																		{
																			playSE(2);
																			// Any ker bit in 1 to 8 moves the list through
																			// ListCursorProc; otherwise touch is handled by
																			// ListTouchProc.
																			ListCursorProc(5, 5);
																		}
																		else
																		{
																			ListTouchProc(5, 5, 472);
																		}
																	}
																}
															}
															else
															{
																if (m_nCursor[0].x == 2)
																{
																	if (((int)kes & 16) != 0 || cBtn4(m_nCursor[0].mx))
																	{
																		playSE(0);
																		// Entry 0 goes back to the list stage with the same
																		// row.
																		if (m_nCursor[0].mx == 0)
																		{
																			m_nCursor[0].x = 1;
																		}
																		else
																		{
																			// Confirming adds one to the chosen item's count. It
																			// then takes the row's amount from the first of the
																			// 200 item slots that is non-null with tab 17; if
																			// there is none, nothing is subtracted.
																			i = m_nOrbPres[m_nCursor[5].y].Get(0);
																			m_nItemHave[i] = m_nItemHave[i] + 1;
																			n = 0;
																			while (n < 200)
																			{
																				if (m_nItem[n] != null && m_nItem[n].tab == 17)
																				{
																					m_nItemHave[n] = m_nItemHave[n] - m_nOrbPres[m_nCursor[5].y].Get(1);
																					break;
																				}
																				n += 1;
																			}
																			// The gained item's name is put in m_stNameList[0],
																			// and the result is 3.
																			m_stNameList[0] = m_nItem[m_nOrbPres[m_nCursor[5].y].Get(0)].nm;
																			m_nCounter.Set(0, 3);
																			m_byScriptStatus = 1;
																			readScrE();
																		}
																	}
																	else
																	{
																		if (((int)ker & 12) != 0 || cBtn2(m_nCursor[0].mx ^ 1))
																		{
																			playSE(2);
																			m_nCursor[0].mx = m_nCursor[0].mx ^ 1;
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
					else
					{
						if (m_byScriptStatus == 6)
						{
							n = 0;
							// Two m_nCursor[5].x values, compared only in their low 28 bits, end
							// the event. Matching 524546 always ends it. Matching 525312 in all
							// but the low byte ends it only with kes bits 0x10020 or a non-zero
							// low byte.
							if ((m_nCursor[5].x & -1 & 268435455) == 524546)
							{
								n = 1;
							}
							if ((m_nCursor[5].x & -256 & 268435455) == 525312)
							{
								if (((int)kes & 65568) != 0 || (m_nCursor[5].x & 255) != 0)
								{
									n = 1;
								}
							}
							if (n == 1)
							{
								// The cancel sound plays only when kes caused the end.
								if (((int)kes & 65568) != 0)
								{
									playSE(1);
								}
								m_byScriptStatus = 0;
								resetRLF();
								// The flags set after resetRLF depend on the class in bits 16 to
								// 27 of m_nEvent. Class 2 sets 24. Class 4 sets 21, 6, 169 to 198,
								// 17 and 18. Class 5 sets 29 and resets the cursor.
								if ((m_nEvent & 0x0FFF0000) == 0x00020000)
								{
									setRLF(24);
								}
								else
								{
									if ((m_nEvent & 0x0FFF0000) == 0x00040000)
									{
										setRLF(21);
										setRLF(6);
										n = 0;
										while (n < 30)
										{
											setRLF(169 + n);
											n += 1;
										}
										setRLF(17);
										setRLF(18);
									}
									else
									{
										if ((m_nEvent & 0x0FFF0000) == 0x00050000)
										{
											setRLF(29);
											m_nCursor[5].x = 0;
										}
									}
								}
								// A negative m_byMsgBack adds no flag. Otherwise the flag is 39
								// plus m_byMsgBack.
								if (m_byMsgBack >= 0)
								{
									setRLF(39 + m_byMsgBack);
								}
								readRLF();
							}
							else
							{
								// PayProc works on m_nEvent, so the stepped value in
								// m_nCursor[5].x is swapped in, run, saved back, and the real
								// m_nEvent is restored.
								n = m_nEvent;
								m_nEvent = m_nCursor[5].x;
								PayProc();
								m_nCursor[5].x = m_nEvent;
								m_nEvent = n;
							}
						}
						else
						{
							if (m_byScriptStatus == 9)
							{
								// Mode 0 scrolls one unit per frame. Holding key bit 16 or button
								// 49 adds 6, for 7 per frame.
								if (m_nCursor[1].etc == 0)
								{
									m_nCursor[1].y = m_nCursor[1].y + 1;
									if (((int)key & 16) != 0 || cBtn2(49))
									{
										m_nCursor[1].y = m_nCursor[1].y + 6;
									}
									else
									{
										if (cBtn2(0))
										{
											// Dragging moves against the touch motion and is
											// clamped to 0..my. The clamp only runs on this path.
											m_nCursor[1].y = (int)(m_nCursor[1].y - getMv(true).y);
											resetTch();
											if (m_nCursor[1].y < 0)
											{
												m_nCursor[1].y = 0;
											}
											if (m_nCursor[1].y > m_nCursor[1].my)
											{
												m_nCursor[1].y = m_nCursor[1].my;
											}
										}
									}
								}
								else
								{
									if (m_nCursor[1].etc == 1)
									{
										// Mode 1 also advances one unit per frame. Confirm or
										// either button jumps y to my+1, which ends it at once.
										m_nCursor[1].y = m_nCursor[1].y + 1;
										if (((int)kes & 16) != 0 || cBtn0(0) || cBtn1(49))
										{
											m_nCursor[1].y = m_nCursor[1].my + 1;
										}
									}
								}
								// The view ends once y passes my. In mode 0, kes bit 32 also ends
								// it.
								if (m_nCursor[1].y > m_nCursor[1].my || m_nCursor[1].etc == 0 && ((int)kes & 32) != 0)
								{
									m_byScriptStatus = 1;
									readScrE();
								}
							}
						}
					}
				}
			}
		}
	}
}
