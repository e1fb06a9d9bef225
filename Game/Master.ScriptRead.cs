public partial class Master : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Runs the event script in blob 1 from m_nScriptPos, one opcode byte per step. The high nibble
    /// picks a command group and the low bits pick the variant within it. The loop ends when a
    /// command clears running, for example a wait, a message pause, a battle, a deferred map load,
    /// an unknown FD subcommand or the end command. Render-list changes are collected in refresh,
    /// and the position after the last command is stored back so the next call resumes there.
    /// </summary>
    public virtual void readScrE()
    {
        bool running = true;
        // Set by the 4x/5x command; while it is set, each E8..EB text command fills m_stMsg[entry]
        // and stores one 3-byte value in m_nScriptParam[entry].
        bool _infl = false;
        // Commands that change render-list flags set this, so readRLF runs once at the end instead
        // of once per command.
        bool refresh = false;
        byte _ops;
        int i = 0;
        int j = 0;
        int k = 0;
        int l = 0;
        int entry = 0;
        // Works on a local copy of the position; m_nScriptPos is written only once the loop exits,
        // so a jump (FC) simply reassigns _pos.
        int _pos = m_nScriptPos;
        // Event scripts live in blob 1; map scripts are read from blob 0 by readScrM and chkMap.
        ByteA _scr = m_byScriptData[1];
        string st;
        while (running)
        {
            // _pos is already past the opcode when each branch starts reading its operands.
            _ops = _scr.Get(_pos++);
            int s = _ops & 0xf0;
            // 3x object commands: the first operand is an m_nObj slot, and 0xff stands for
            // m_nNowObjectNo.
            if (s == 0x30)
            {
                i = _scr.Get(_pos++);
                if (i == 0xff)
                    i = m_nNowObjectNo;
                // Low nibble 0 deletes, 1 copies a transform, 2 sends a switch, 3 turns Plr, 4
                // sets a field and 5 spawns; 6..F read only the slot byte and do nothing else.
                int u = _ops & 0xf;
                if (u == 0)
                {
                    if (m_nObj[i] != null)
                    {
                        if (m_nObj[i].o != null)
                            UnityEngine.Object.Destroy(m_nObj[i].o);
                        // The slot becomes null, so every later null check in this class skips it.
                        m_nObj[i] = null;
                    }
                }
                else if (u == 1)
                {
                    // Slot i takes the position and rotation of slot j; if either slot or its
                    // GameObject is missing, nothing moves, but the operand is still consumed.
                    j = _scr.Get(_pos++);
                    if (j == 0xff)
                        j = m_nNowObjectNo;
                    if (m_nObj[i] != null && m_nObj[j] != null && m_nObj[i].o != null && m_nObj[j].o != null)
                    {
                        m_nObj[i].o.transform.position = m_nObj[j].o.transform.position;
                        m_nObj[i].o.transform.rotation = m_nObj[j].o.transform.rotation;
                    }
                }
                else if (u == 2)
                {
                    j = _scr.Get(_pos++);
                    if (m_nObj[i] != null && m_nObj[i].o != null)
                    {
                        // DontRequireReceiver lets objects without a setSwitch method ignore the
                        // call; this command does not write flag 450+n, so readScrM will not
                        // restore the value.
                        m_nObj[i].o.SendMessage("setSwitch", j, UnityEngine.SendMessageOptions.DontRequireReceiver);
                        m_nObj[i].m = j;
                    }
                }
                else if (u == 3)
                {
                    // Plr turns to face the object's transform, and no operand follows the slot.
                    if (m_nObj[i] != null && m_nObj[i].o != null)
                        Plr.LookAt(m_nObj[i].o.transform);
                }
                else if (u == 4)
                {
                    // Operands are field selector j and value l; j 0..3 picks p, m, n or e, and
                    // j+100 marks l as signed.
                    j = _scr.Get(_pos++);
                    l = _scr.Get(_pos++);
                    if (m_nObj[i] != null)
                    {
                        if (j >= 100)
                        {
                            // Sign-extends a byte, since + binds tighter than &: 200 gives (328 &
                            // 0xff) - 128 = 72 - 128 = -56, while 50 gives 178 - 128 = 50.
                            l = (l + 128 & 0xff) - 128;
                            j -= 100;
                        }
                        // A selector outside 0..3 after the adjustment changes nothing, although
                        // both operand bytes were consumed.
                        if (j == 0)
                            m_nObj[i].p = l;
                        if (j == 1)
                            m_nObj[i].m = l;
                        if (j == 2)
                            m_nObj[i].n = l;
                        if (j == 3)
                            m_nObj[i].e = l;
                    }
                }
                else if (u == 5)
                {
                    // Spawning replaces whatever was in the slot: its GameObject is destroyed
                    // first.
                    if (m_nObj[i] != null)
                    {
                        if (m_nObj[i].o != null)
                            UnityEngine.Object.Destroy(m_nObj[i].o);
                        m_nObj[i] = null;
                    }
                    // j indexes objEx for the prefab name; l becomes field p and may also extend
                    // the name.
                    j = _scr.Get(_pos++);
                    l = _scr.Get(_pos++);
                    st = objEx[j];
                    // A name ending in an underscore gets l appended, so such a name with l = 3
                    // loads that name followed by "3".
                    if (st.Length > 0 && st[st.Length - 1] == "_"[0])
                        st = st + l;
                    m_nObj[i] = new OPara((UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(st)));
                    m_nObj[i].t = j;
                    m_nObj[i].p = l;
                    UnityEngine.Vector3 vec;
                    // Six signed bytes follow: local position y, x, z in tenths (0xF6 = -10 gives
                    // -1.0) and then rotation y, x, z in 5-degree steps (18 gives 90).
                    k = (_scr.Get(_pos++) + 128 & 0xff) - 128;
                    // Transform properties return Vector3 copies, so each axis is changed on a
                    // local copy and written back; editing the copy alone would have no effect.
                    vec = m_nObj[i].o.transform.localPosition;
                    vec.y = k / 10f;
                    m_nObj[i].o.transform.localPosition = vec;
                    k = (_scr.Get(_pos++) + 128 & 0xff) - 128;
                    vec = m_nObj[i].o.transform.localPosition;
                    vec.x = k / 10f;
                    m_nObj[i].o.transform.localPosition = vec;
                    k = (_scr.Get(_pos++) + 128 & 0xff) - 128;
                    vec = m_nObj[i].o.transform.localPosition;
                    vec.z = k / 10f;
                    m_nObj[i].o.transform.localPosition = vec;
                    k = (_scr.Get(_pos++) + 128 & 0xff) - 128;
                    vec = m_nObj[i].o.transform.eulerAngles;
                    vec.y = k * 5f;
                    m_nObj[i].o.transform.eulerAngles = vec;
                    k = (_scr.Get(_pos++) + 128 & 0xff) - 128;
                    vec = m_nObj[i].o.transform.eulerAngles;
                    vec.x = k * 5f;
                    m_nObj[i].o.transform.eulerAngles = vec;
                    k = (_scr.Get(_pos++) + 128 & 0xff) - 128;
                    vec = m_nObj[i].o.transform.eulerAngles;
                    vec.z = k * 5f;
                    m_nObj[i].o.transform.eulerAngles = vec;
                }
            }
            else if (s == 0x40 || s == 0x50)
            {
                // 4x and 5x both begin a choice list with low nibble mx entries; the E8..EB
                // commands that follow fill it in, and cursor 1 x and etc start at 0.
                m_nCursor[1].x = 0;
                m_nCursor[1].mx = _ops & 0xf;
                m_nCursor[1].etc = 0;
                _infl = true;
                entry = 0;
                m_nScriptParam = new int[m_nCursor[1].mx];
                m_byScriptStatus = 4;
            }
            else if (s == 0xa0)
            {
                // Ax commands, decoded by bits 3..0: A0 BGM, A1 sound effect, A2/A3 skip one byte,
                // A4/A5 wipe, A6/A7 three-operand subcommands, A8..AF battle.
                if ((_ops & 0x8) == 0x0)
                {
                    if ((_ops & 0x4) == 0x0)
                    {
                        if ((_ops & 0x2) == 0x0)
                        {
                            if ((_ops & 0x1) == 0x0)
                            {
                                // A signed operand: 101 stores the currently playing nowBgm as the
                                // field music, 100 plays that stored field music, and any other
                                // value is passed to playBGM.
                                i = (_scr.Get(_pos++) + 128 & 0xff) - 128;
                                if (i == 101)
                                    m_nFieldSoundID = nowBgm;
                                else
                                {
                                    if (i == 100)
                                        i = m_nFieldSoundID;
                                    playBGM(i);
                                }
                            }
                            else
                            {
                                // The sound effect id is the raw unsigned byte.
                                playSE(_scr.Get(_pos++));
                            }
                        }
                        else if ((_ops & 0x1) == 0x0)
                        {
                            // A2 and A3 consume one operand byte and have no other effect.
                            _pos++;
                        }
                        else
                        {
                            _pos++;
                        }
                    }
                    else if ((_ops & 0x2) == 0x0)
                    {
                        // k = 0xff cancels any wipe; otherwise bits 7..1 give the wipe type and
                        // bit 0 asks the script to wait.
                        k = _scr.Get(_pos++);
                        if (k == 0xff)
                        {
                            m_nWipeParam.tp = -1;
                            m_nWipeParam.c = -1;
                        }
                        else
                        {
                            // Example: k = 0x0B gives type 5 with count 6 and sets the wait bit,
                            // so the script pauses with m_nAdjustTime 6.
                            m_nWipeParam.tp = k >> 1;
                            m_nWipeParam.c = -1;
                            // Defaults are black and c = -1; types not listed in the switch (14
                            // and above) keep these defaults.
                            m_nWipeParam.col = new UnityEngine.Color(0f, 0f, 0f);
                            switch (m_nWipeParam.tp)
                            {
                                case 0:
                                case 1:
                                case 13:
                                    m_nWipeParam.c = 16;
                                    break;
                                case 2:
                                    m_nWipeParam.c = -1;
                                    break;
                                case 3:
                                case 4:
                                    m_nWipeParam.c = 16;
                                    break;
                                case 5:
                                case 6:
                                    m_nWipeParam.c = 6;
                                    break;
                                case 7:
                                    m_nWipeParam.col = new UnityEngine.Color(1f, 1f, 1f);
                                    m_nWipeParam.c = -1;
                                    break;
                                case 8:
                                case 9:
                                    // Types 8 and 9 start no wipe: they set PViewPar (1 for 8, 0
                                    // for 9) and reset the type to -1.
                                    PViewPar = (m_nWipeParam.tp != 8) ? 0 : 1;
                                    m_nWipeParam.tp = -1;
                                    break;
                                case 10:
                                case 11:
                                    m_nWipeParam.col = new UnityEngine.Color(1f, 1f, 1f);
                                    m_nWipeParam.c = 16;
                                    break;
                                case 12:
                                    m_nWipeParam.col = new UnityEngine.Color(1f, 0f, 0f);
                                    m_nWipeParam.c = -1;
                                    break;
                            }
                            
                            // With the wait bit set the script stops in status 2, and
                            // m_nAdjustTime takes the wipe count, which is -1 for types without a
                            // fixed count.
                            if ((k & 0x1) != 0x0)
                            {
                                running = false;
                                m_byScriptStatus = 2;
                                m_nAdjustTime = m_nWipeParam.c;
                            }
                        }
                    }
                    else
                    {
                        // A6/A7 always consume three bytes: subcommand j and arguments k and l,
                        // even when a case uses fewer.
                        j = _scr.Get(_pos++);
                        k = _scr.Get(_pos++);
                        l = _scr.Get(_pos++);
                        switch (j)
                        {
                            case 0:
                                // Case 0: the current object's n is the destination slot and its e
                                // the map script; both must be read before readScrM empties slots
                                // 2..99.
                                i = m_nObj[m_nNowObjectNo].n;
                                j = m_nObj[m_nNowObjectNo].e;
                                beginScrM(j);
                                // With deferred loading on (m_nML_f) and a prefab change needed,
                                // the old map is dropped, the wait counter starts at m_nML_dl and
                                // the destination slot is kept in m_nML_o; control then returns
                                // without moving Plr.
                                if (m_nML_f && chkMap())
                                {
                                    deleteMap();
                                    m_nML_Cnt = m_nML_dl;
                                    m_nML_tp = 0;
                                    m_nML_o = i;
                                    running = false;
                                }
                                else
                                {
                                    // Otherwise the map script runs at once and Plr takes the
                                    // destination object's position and rotation, if that object
                                    // exists.
                                    readScrM();
                                    if (m_nObj[i] != null && m_nObj[i].o != null)
                                    {
                                        Plr.transform.position = m_nObj[i].o.transform.position;
                                        Plr.transform.rotation = m_nObj[i].o.transform.rotation;
                                    }
                                }
                                break;
                            case 1:
                                // Case 1: k = 0xff means no backdrop (-1); flags 39..43 are
                                // cleared and, for k 0..4, flag 39+k is set again.
                                if (k == 0xff)
                                    k = -1;
                                m_byMsgBack = k;
                                i = 39;
                                for (; i < 44; i++)
                                    resetRLF(i);
                                if (m_byMsgBack >= 0)
                                    setRLF(39 + m_byMsgBack);
                                refresh = true;
                                break;
                            case 2:
                                // Case 2: unlike command 32, this also records the switch in flag
                                // 450+n (set for any non-zero l), so readScrM restores it when the
                                // map is rebuilt.
                                if (k == 0xff)
                                    k = m_nNowObjectNo;
                                if (m_nObj[k] == null)
                                    break;
                                if (m_nObj[k].o == null)
                                    break;
                                m_byFlags.fSet(450 + m_nObj[k].n, !(l == 0x0));
                                m_nObj[k].m = l;
                                m_nObj[k].o.SendMessage("setSwitch", l, UnityEngine.SendMessageOptions.DontRequireReceiver);
                                break;
                            case 3:
                                // Case 3: for each filled m_nFile slot (negative means empty), hp
                                // and mp are set to mhp and mmp.
                                i = 0;
                                for (; i < 6; i++)
                                    if (m_nFile[i] >= 0)
                                    {
                                        m_nChara[m_nFile[i]].hp = m_nChara[m_nFile[i]].mhp;
                                        m_nChara[m_nFile[i]].mp = m_nChara[m_nFile[i]].mmp;
                                    }
                                break;
                            case 4:
                                // Case 4: if k is already in m_nFile, nothing changes; otherwise k
                                // goes into the first empty slot, setCParaEq(k) runs and k's hp
                                // and mp are filled. When all six slots hold others, nothing
                                // happens.
                                i = 0;
                                for (; i < 6; i++)
                                {
                                    if (m_nFile[i] == k)
                                    {
                                        break;
                                    }
                                    else if (m_nFile[i] < 0)
                                    {
                                        m_nFile[i] = k;
                                        setCParaEq(k);
                                        m_nChara[k].hp = m_nChara[k].mhp;
                                        m_nChara[k].mp = m_nChara[k].mmp;
                                        break;
                                    }
                                }
                                break;
                            case 5:
                                // Case 5: finds k and shifts later entries up one. Example:
                                // [2,5,7,-1,-1,-1] minus 5 gives [2,7,-1,-1,-1,-1]. If k is
                                // absent, i ends at 6 and m_nFile is untouched.
                                i = 0;
                                for (; i < 6; i++)
                                    if (m_nFile[i] == k)
                                        break;
                                for (; i < 5; i++)
                                    m_nFile[i] = m_nFile[i + 1];
                                if (i < 6)
                                    m_nFile[i] = -1;
                                // Whether or not k was found, k's hp and mp are refilled and every
                                // equipped wslot entry, acc0 and acc1 goes back into m_nItemHave
                                // (+1 each, with no 99 cap) and is set to -1.
                                m_nChara[k].hp = m_nChara[k].mhp;
                                m_nChara[k].mp = m_nChara[k].mmp;
                                i = 0;
                                for (; i < 10; i++)
                                    if (m_nChara[k].wslot[i] >= 0)
                                    {
                                        m_nItemHave[m_nChara[k].wslot[i]] = m_nItemHave[m_nChara[k].wslot[i]] + 1;
                                        m_nChara[k].wslot[i] = -1;
                                    }
                                if (m_nChara[k].acc0 >= 0)
                                {
                                    m_nItemHave[m_nChara[k].acc0] = m_nItemHave[m_nChara[k].acc0] + 1;
                                    m_nChara[k].acc0 = -1;
                                }
                                if (m_nChara[k].acc1 >= 0)
                                {
                                    m_nItemHave[m_nChara[k].acc1] = m_nItemHave[m_nChara[k].acc1] + 1;
                                    m_nChara[k].acc1 = -1;
                                }
                                break;
                            case 6:
                                // Case 6: k picks a base index and l an offset within it. Example:
                                // k = 2, l = 3 gives 28 + 3 = 31; k = 15, l = 1 gives 154 + 8 + 1
                                // = 163.
                                if (k >= 0 && k <= 5)
                                    i = 0 + (k - 0) * 14;
                                else if (k == 6)
                                    i = 84;
                                else if (k == 7)
                                    i = 92;
                                else if (k == 8)
                                    i = 100;
                                else if (k == 9)
                                    i = 108;
                                else if (k == 10)
                                    i = 116;
                                else if (k == 11)
                                    i = 124;
                                else if (k == 12)
                                    i = 132;
                                else if (k == 13)
                                    i = 143;
                                else if (k >= 14 && k <= 23)
                                    i = 154 + (k - 14) * 8;
                                i += l;
                                playV(i);
                                break;
                            case 7:
                                // Case 7: m_stMsg[0] is emptied first; the object's n must be
                                // below 250 and index m_nTrg, and flag 150+f already set ends the
                                // command with the message left empty.
                                m_stMsg[0] = string.Empty;
                                if (k == 255)
                                    k = m_nNowObjectNo;
                                if (m_nObj[k] == null)
                                    break;
                                i = m_nObj[k].n;
                                if (m_nObj[k].o == null || i >= 250)
                                    break;
                                if (m_byFlags.fGet(150 + m_nTrg[i].f))
                                    break;
                                j = 0;
                                // An item reward (tp >= 0 and n > 0) takes priority over money.
                                // The item text gets " ×n" when n exceeds 1, and j = 1 marks that
                                // the count would pass 99, so nothing is given.
                                if (m_nTrg[i].tp >= 0 && m_nTrg[i].n > 0)
                                {
                                    m_stMsg[0] = m_stMsg[0] + m_nItem[m_nTrg[i].tp].nm;
                                    if (m_nTrg[i].n > 1)
                                        m_stMsg[0] = m_stMsg[0] + (" ×" + m_nTrg[i].n);
                                    if (m_nItemHave[m_nTrg[i].tp] + m_nTrg[i].n > 99)
                                        j = 1;
                                    else
                                        m_nItemHave[m_nTrg[i].tp] = m_nItemHave[m_nTrg[i].tp] + m_nTrg[i].n;
                                }
                                else if (m_nTrg[i].mny > 0)
                                {
                                    m_stMsg[0] = m_stMsg[0] + (m_nTrg[i].mny + " GOLD");
                                    // The cap is tested as money > 999999 - mny so the sum is
                                    // never formed past the cap: 999000 with 5000 gives 999000 >
                                    // 994000, hence 999999.
                                    if (m_nMoney > 999999 - m_nTrg[i].mny)
                                        m_nMoney = 999999;
                                    else
                                        m_nMoney = m_nMoney + m_nTrg[i].mny;
                                    chkTitGet(19);
                                }
                                // Name list entry 0 holds the reward text, so the template's "#0"
                                // in fStr picks it up.
                                m_stNameList[0] = m_stMsg[0];
                                // On success, template 200 is used, the treasure flag is set, the
                                // switch goes to 1 and e becomes 0xff. On failure, template 201 is
                                // used and no flag is set, so the treasure stays closed.
                                if (j == 0)
                                {
                                    m_stMsg[0] = fStr((Lang != 0) ? rstr_ja.__rstr__[200] : rstr_en.__rstr__[200]);
                                    m_byFlags.fSet(150 + m_nTrg[i].f, true);
                                    m_nObj[k].o.SendMessage("setSwitch", 1, UnityEngine.SendMessageOptions.DontRequireReceiver);
                                    m_nObj[k].e = 0xff;
                                }
                                else
                                    m_stMsg[0] = fStr((Lang != 0) ? rstr_ja.__rstr__[201] : rstr_en.__rstr__[201]);
                                break;
                            case 8:
                                i = 0;
                                // Case 8: only the first item whose tab equals k changes, by
                                // signed l, with 0 counting as +1; the result is clamped to 0..99.
                                // For example, l = 0xFE subtracts 2. If no item matches, nothing
                                // happens.
                                for (; i < 200; i++)
                                    if (m_nItem[i] != null && m_nItem[i].tab == k)
                                    {
                                        l = (l + 128 & 0xff) - 128;
                                        if (l == 0x0)
                                            l = 1;
                                        m_nItemHave[i] = m_nItemHave[i] + l;
                                        if (m_nItemHave[i] > 99)
                                            m_nItemHave[i] = 99;
                                        if (m_nItemHave[i] < 0)
                                            m_nItemHave[i] = 0;
                                        break;
                                    }
                                break;
                            case 9:
                                // Case 9: a signed k is stored in m_byVQ.z, with negative values
                                // raised to 0; the end command (FE/FF) zeroes the whole vector.
                                m_byVQ.z = (k + 128 & 0xff) - 128;
                                if (!(m_byVQ.z >= 0))
                                    m_byVQ.z = 0;
                                break;
                            case 10:
                                // Case 10, l = 0: subtracts each ingredient of m_nSub[k] that is
                                // in use (item >= 0), flooring at 0, then gives one get_i while
                                // below 99 and adds get_m, capped at 999999.
                                if (l == 0x0)
                                {
                                    i = 0;
                                    for (; i < 3; i++)
                                        if (m_nSub[k].item[i] >= 0)
                                        {
                                            m_nItemHave[m_nSub[k].item[i]] = m_nItemHave[m_nSub[k].item[i]] - m_nSub[k].num[i];
                                            if (m_nItemHave[m_nSub[k].item[i]] < 0)
                                                m_nItemHave[m_nSub[k].item[i]] = 0;
                                        }
                                    if (m_nItemHave[m_nSub[k].get_i] < 99)
                                        m_nItemHave[m_nSub[k].get_i] = m_nItemHave[m_nSub[k].get_i] + 1;
                                    if (m_nMoney > 999999 - m_nSub[k].get_m)
                                        m_nMoney = 999999;
                                    else
                                        m_nMoney = m_nMoney + m_nSub[k].get_m;
                                    chkTitGet(19);
                                }
                                else if (l == 0x1)
                                {
                                    // l = 1: m_nTrialPres[k] holds (item, count) pairs at 0..5 and
                                    // money at 6; negative items are skipped and counts are capped
                                    // at 99.
                                    i = 0;
                                    for (; i < 3; i++)
                                    {
                                        j = m_nTrialPres[k].Get(i * 2);
                                        if (j >= 0)
                                        {
                                            m_nItemHave[j] = m_nItemHave[j] + m_nTrialPres[k].Get(i * 2 + 1);
                                            if (m_nItemHave[j] > 99)
                                                m_nItemHave[j] = 99;
                                        }
                                    }
                                    if (m_nMoney > 999999 - m_nTrialPres[k].Get(6))
                                        m_nMoney = 999999;
                                    else
                                        m_nMoney = m_nMoney + m_nTrialPres[k].Get(6);
                                    chkTitGet(19);
                                }
                                break;
                            case 11:
                                // Case 11 hands both arguments to chkTitGet; other subcommand
                                // values do nothing.
                                chkTitGet(k, l);
                                break;
                        }
                    }
                }
                else
                {
                    // A8..AF: four signed bytes go to BtlInit and the script stops, and the saved
                    // position points past these operands.
                    i = (_scr.Get(_pos++) + 128 & 0xff) - 128;
                    j = (_scr.Get(_pos++) + 128 & 0xff) - 128;
                    k = (_scr.Get(_pos++) + 128 & 0xff) - 128;
                    l = (_scr.Get(_pos++) + 128 & 0xff) - 128;
                    BtlInit(i, j, k, l);
                    running = false;
                }
            }
            else if (s == 0xb0)
            {
                // B0..B7 set the camera mode from the low three bits; B8..BF read nothing and do
                // nothing.
                if ((_ops & 0x8) == 0x0)
                {
                    m_nScr.tp = _ops & 0x7;
                    int scrollType = m_nScr.tp;
                    if (scrollType == 0 || scrollType == 2)
                    {
                        // Modes 0 and 2 follow an object slot; an out-of-range or empty slot falls
                        // back to 0.
                        m_nScr.to = _scr.Get(_pos++);
                        if (m_nScr.to < 0 || m_nScr.to >= 100)
                            m_nScr.to = 0;
                        else if (m_nObj[m_nScr.to] == null)
                            m_nScr.to = 0;
                        else if (m_nObj[m_nScr.to].o == null)
                            m_nScr.to = 0;
                        if (m_nScr.tp == 2)
                        {
                            // Turns 0..7 into multiples of 45 degrees: (b+4)%8-4 maps 3 to 3
                            // (135), 6 to -2 (-90) and 4 to -4 (-180).
                            m_nScr.d = (int)(((_scr.Get(_pos++) + 4) % 8 - 4) * 45f);
                        }
                        // A non-zero snap byte sets the camera yaw at once (m_nScr.d for mode 2,
                        // cry0 for mode 0) and then places cmr at the object's position plus
                        // defP2C rotated by that yaw.
                        i = _scr.Get(_pos++);
                        if (i != 0x0)
                        {
                            if (m_nScr.tp == 2)
                            {
                                // The rotation is a struct, so it is read, changed and written
                                // back.
                                UnityEngine.Quaternion rot = cmr.transform.rotation;
                                UnityEngine.Vector3 euler = rot.eulerAngles;
                                euler.y = m_nScr.d;
                                rot.eulerAngles = euler;
                                cmr.transform.rotation = rot;
                            }
                            else
                            {
                                UnityEngine.Quaternion rot = cmr.transform.rotation;
                                UnityEngine.Vector3 euler = rot.eulerAngles;
                                euler.y = cry0;
                                rot.eulerAngles = euler;
                                cmr.transform.rotation = rot;
                            }
                            cmr.transform.position = m_nObj[m_nScr.to].o.transform.position + UnityEngine.Quaternion.AngleAxis(cmr.transform.rotation.eulerAngles.y, UnityEngine.Vector3.up) * defP2C;
                        }
                    }
                    else if (scrollType == 1)
                    {
                        // Mode 1 only turns the camera: a direction byte, then a byte that, if
                        // non-zero, applies the yaw immediately. Modes 3..7 read no operands.
                        m_nScr.d = (int)(((_scr.Get(_pos++) + 4) % 8 - 4) * 45f);
                        if (_scr.Get(_pos++) != 0)
                        {
                            UnityEngine.Quaternion rot = cmr.transform.rotation;
                            UnityEngine.Vector3 euler = rot.eulerAngles;
                            euler.y = m_nScr.d;
                            rot.eulerAngles = euler;
                            cmr.transform.rotation = rot;
                        }
                    }
                }
            }
            else if (s == 0xe0)
            {
                if ((_ops & 0x8) == 0x0)
                {
                    // E0..E7 reset the message: the string position returns to 0, m_stMsg[0] is
                    // cleared only when m_bMsgNotClean is set, and both speaker entries become -1.
                    m_nStringPos = 0;
                    if (m_bMsgNotClean)
                        m_stMsg[0] = string.Empty;
                    m_byMsgCharaNo[0] = m_byMsgCharaNo[1] = -1;
                }
                else if ((_ops & 0x4) == 0x0)
                {
                    // E8..EB: k is the byte length of the packed text body. The target line is 0,
                    // or entry during a choice list, or cursor 1 x in status 9.
                    k = _scr.Get(_pos++);
                    i = 0;
                    if (_infl)
                        i = entry;
                    if (m_byScriptStatus == 9)
                        i = m_nCursor[1].x;
                    m_nStringPos = 0;
                    m_stMsg[i] = string.Empty;
                    // k counts down every byte consumed, so each control byte and its operands
                    // must also be subtracted.
                    while (k > 0)
                    {
                        l = _scr.Get(_pos++);
                        k--;
                        
                        // A control byte with the high bit clear starts a literal run of l&127
                        // bytes; it is copied, zero-terminated and converted by toStr.b.
                        if ((l & 128) == 0)
                        {
                            _scr.aGet(_pos, l & 127, str_buf);
                            str_buf[l & 127] = 0x0;
                            m_stMsg[i] = m_stMsg[i] + toStr.b(str_buf);
                            _pos += l & 127;
                            k -= l & 127;
                            // A line whose first character is a backslash is a reference: "\12"
                            // gives j = 12, and the whole line becomes fStr(getMsgBuf(12)).
                            if (m_stMsg[i][0] == "\\"[0])
                            {
                                j = 0;
                                for (int digit = 1; digit < m_stMsg[i].Length; digit++)
                                {
                                    // Every character after the backslash must be a digit 0..9.
                                    j = j * 10 + m_stMsg[i][digit] - '0';
                                }
                                m_stMsg[i] = fStr(getMsgBuf(j));
                            }
                        }
                        else if ((l & 64) == 0)
                        {
                            // Codes 0x80..0xBF add no text and only skip operands: 0x80/0x81 skip
                            // three, 0x82..0x8F, 0x90..0x9F and 0xA0..0xAF skip one, and
                            // 0xB0..0xBF skip two.
                            if ((l & 32) == 0)
                            {
                                if ((l & 16) == 0)
                                {
                                    if ((l & 2) == 0)
                                    {
                                        if ((l & 1) == 0)
                                        {
                                            _pos += 3;
                                            k -= 3;
                                        }
                                        else
                                        {
                                            _pos += 3;
                                            k -= 3;
                                        }
                                    }
                                    else
                                    {
                                        _pos++;
                                        k--;
                                    }
                                }
                                else
                                {
                                    _pos++;
                                    k--;
                                }
                            }
                            else if ((l & 16) == 0)
                            {
                                _pos++;
                                k--;
                            }
                            else
                            {
                                _pos += 2;
                                k -= 2;
                            }
                        }
                        else if ((l & 32) == 0)
                        {
                            // 0xC0..0xCF append the "#n" marker; 0xD0..0xDF with an even value
                            // append counter 0, and odd values add nothing. 0xF0..0xFF add nothing
                            // and take no operand.
                            if ((l & 16) == 0)
                                m_stMsg[i] = m_stMsg[i] + "#n";
                            else if ((l & 1) == 0)
                                m_stMsg[i] = m_stMsg[i] + (m_nCounter.Get(0) + string.Empty);
                        }
                        else if ((l & 16) == 0)
                        {
                            // 0xE0..0xEF append m_stNameList at the next byte, verbatim.
                            j = _scr.Get(_pos++);
                            k--;
                            m_stMsg[i] = m_stMsg[i] + m_stNameList[j];
                        }
                    }
                    if (_infl)
                    {
                        // After each choice text comes its 3-byte value. Once mx entries are
                        // stored, choice mode ends, the script stops and render flag 29 is set.
                        m_nScriptParam[entry++] = _scr.Get(_pos, 3);
                        _pos += 3;
                        if (entry >= m_nCursor[1].mx)
                        {
                            _infl = false;
                            running = false;
                            setRLF(29);
                            refresh = true;
                        }
                    }
                    // In status 9 (set by FD case 4), each text command fills the next line, and
                    // the script stops after the mx-th.
                    if (m_byScriptStatus == 9)
                        if ((m_nCursor[1].x = m_nCursor[1].x + 1) >= m_nCursor[1].mx)
                            running = false;
                }
                else if ((_ops & 0x2) == 0x0)
                {
                    // EC/ED: the low bit picks the window and the operand its speaker (0xff
                    // becomes -1); that window's three counters and its flag (402 for window 0,
                    // 401 for window 1) are reset.
                    m_byNowMsgWindow = _ops & 0x1;
                    m_byMsgCharaNo[m_byNowMsgWindow] = _scr.Get(_pos++);
                    if (m_byMsgCharaNo[m_byNowMsgWindow] == 0xff)
                        m_byMsgCharaNo[m_byNowMsgWindow] = -1;
                    if (m_byNowMsgWindow == 0)
                    {
                        m_nCounter.Set(11, 0);
                        m_nCounter.Set(12, 0);
                        m_nCounter.Set(13, 0);
                        m_byFlags.fSet(402, false);
                    }
                    else
                    {
                        m_nCounter.Set(14, 0);
                        m_nCounter.Set(15, 0);
                        m_nCounter.Set(16, 0);
                        m_byFlags.fSet(401, false);
                    }
                }
                else
                {
                    // EE/EF take no operand: they mark the message for clearing at the next E0,
                    // clear both speakers, drop render flag 29 and refresh the face image.
                    m_bMsgNotClean = true;
                    m_byMsgCharaNo[0] = m_byMsgCharaNo[1] = -1;
                    resetRLF(29);
                    setFaceImg();
                    refresh = true;
                }
            }
            else if (s == 0xf0)
            {
                if ((_ops & 0x8) == 0x0)
                {
                    if ((_ops & 0x2) == 0x0)
                    {
                        if ((_ops & 0x1) == 0x0)
                        {
                            // F0 and F4 pause on the message in status 3; m_bMsgDraw stays off
                            // when m_nOpt.str is set or m_fMsgT exceeds 90. F1..F3 and F5..F7 read
                            // nothing and do nothing.
                            m_byScriptStatus = 3;
                            m_nStringPos = 0;
                            m_bMsgDraw = true;
                            if (m_nOpt.str || !(m_fMsgT <= 90))
                                m_bMsgDraw = false;
                            running = false;
                            setFaceImg();
                            setRLF(29);
                            refresh = true;
                        }
                    }
                }
                else if ((_ops & 0x4) == 0x0)
                {
                    // F8..FB stop in status 2 with a one-byte m_nAdjustTime, the same status the
                    // wipe wait uses.
                    m_byScriptStatus = 2;
                    m_nAdjustTime = _scr.Get(_pos++);
                    running = false;
                }
                else if ((_ops & 0x2) == 0x0)
                {
                    if ((_ops & 0x1) == 0x0)
                    {
                        // FC jumps: k = 0 loads a map script (a negative 2-byte number means the
                        // map held in counter 1), k = 1 jumps to event script n, and any other k
                        // jumps to the event script in counter 8.
                        k = _scr.Get(_pos++);
                        switch (k)
                        {
                            case 0:
                                l = _scr.Get(_pos, 2);
                                _pos += 2;
                                if (l < 0)
                                    l = m_nCounter.Get(1);
                                beginScrM(l);
                                // This mirrors A6 case 0, except that the map is kept and m_nML_tp
                                // is 1.
                                if (m_nML_f && chkMap())
                                {
                                    m_nML_Cnt = m_nML_dl;
                                    m_nML_tp = 1;
                                    // m_nEvent is compared on bits 16..27 only; unless they
                                    // already equal 0x2, m_nBuf is cleared and the event is
                                    // replaced.
                                    if ((m_nEvent & 0x0fff0000) != 0x20000) {
										m_nBuf = null;
										m_nEvent = 0x10020000;
									}
                                    running = false;
                                }
                                else
                                {
                                    readScrM();
                                    if ((m_nEvent & 0x0fff0000) != 0x20000) {
										m_nBuf = null;
										m_nEvent = 0x10020000;
									}
                                }
                                break;
                            case 1:
                                // An event jump moves _pos directly and keeps running;
                                // m_byScriptType and m_nScriptNo are updated as beginScrE would.
                                m_byScriptType = k;
                                m_nScriptNo = _scr.Get(_pos++);
                                _pos = m_nScriptEntry[m_byScriptType].Get(m_nScriptNo);
                                break;
                            default:
                                m_byScriptType = 1;
                                m_nScriptNo = m_nCounter.Get(8);
                                _pos = m_nScriptEntry[m_byScriptType].Get(m_nScriptNo);
                                break;
                        }
                    }
                    else
                    {
                        // FD subcommands. Cases 0 and 1 clear every object slot except 0 (slot 1
                        // included, so deleteMap finds it already null) and set counter 1 to -1,
                        // leaving no current map.
                        l = _scr.Get(_pos++);
                        switch (l)
                        {
                            case 0:
                                m_nEvent = 0x10040000;
                                i = 0;
                                for (; i < 100; i++)
                                    if (i != 0 && m_nObj[i] != null)
                                    {
                                        if (m_nObj[i].o != null)
                                            UnityEngine.Object.Destroy(m_nObj[i].o);
                                        m_nObj[i] = null;
                                    }
                                deleteMap();
                                if (MapEffObj != null)
                                    UnityEngine.Object.Destroy(MapEffObj);
                                MapEffObj = null;
                                m_nCounter.Set(1, -1);
                                // Case 0 also resets the camera yaw base to 135, applies bought
                                // unlocks and rebuilds the render list with flags 21, 6, 169..198,
                                // 17 and 18 and the current backdrop.
                                cry0 = 135;
                                setULMap();
                                setWML(5, true);
                                resetRLF();
                                setRLF(21);
                                setRLF(6);
                                i = 0;
                                for (; i < 30; i++)
                                    setRLF(169 + i);
                                setRLF(17);
                                setRLF(18);
                                if (m_byMsgBack >= 0)
                                    setRLF(39 + m_byMsgBack);
                                refresh = true;
                                break;
                            case 1:
                                // Case 1 sets cursor 5 x to 0 and shows only render flag 29 and
                                // the backdrop.
                                m_nEvent = 0x10050000;
                                i = 0;
                                for (; i < 100; i++)
                                    if (i != 0 && m_nObj[i] != null)
                                    {
                                        if (m_nObj[i].o != null)
                                            UnityEngine.Object.Destroy(m_nObj[i].o);
                                        m_nObj[i] = null;
                                    }
                                deleteMap();
                                if (MapEffObj != null)
                                    UnityEngine.Object.Destroy(MapEffObj);
                                MapEffObj = null;
                                m_nCounter.Set(1, -1);
                                m_nCursor[5].x = 0;
                                resetRLF();
                                setRLF(29);
                                if (m_byMsgBack >= 0)
                                    setRLF(39 + m_byMsgBack);
                                refresh = true;
                                break;
                            case 2:
                                // Case 2 stops in status 5 and takes a mode byte into cursor 5
                                // etc; each mode consumes its own operands.
                                running = false;
                                m_byScriptStatus = 5;
                                m_nCursor[5].etc = _scr.Get(_pos++);
                                if (m_nCursor[5].etc == 0)
                                {
                                    m_nCursor[5].x = 0;
                                    m_nCursor[5].y = _scr.Get(_pos++);
                                }
                                else if (m_nCursor[5].etc == 1)
                                {
                                    // Mode 1: y becomes 1 when the current object's n (1..5) finds
                                    // its code in slots of set 0: n 1 and 2 check slots 1..2 for
                                    // codes 2 and 3; n 3, 4 and 5 check slots 3..5 for codes 2, 3
                                    // and 4.
                                    m_nCursor[5].mx = 1;
                                    m_nCursor[5].x = m_nCursor[5].y = 0;
                                    if (m_nObj[m_nNowObjectNo].n == 1)
                                    {
                                        i = 1;
                                        for (; i <= 2; i++)
                                            if (getInParam(1, 0, i) == 2)
                                                m_nCursor[5].y = 1;
                                    }
                                    if (m_nObj[m_nNowObjectNo].n == 2)
                                    {
                                        i = 1;
                                        for (; i <= 2; i++)
                                            if (getInParam(1, 0, i) == 3)
                                                m_nCursor[5].y = 1;
                                    }
                                    if (m_nObj[m_nNowObjectNo].n == 3)
                                    {
                                        i = 3;
                                        for (; i <= 5; i++)
                                            if (getInParam(1, 0, i) == 2)
                                                m_nCursor[5].y = 1;
                                    }
                                    if (m_nObj[m_nNowObjectNo].n == 4)
                                    {
                                        i = 3;
                                        for (; i <= 5; i++)
                                            if (getInParam(1, 0, i) == 3)
                                                m_nCursor[5].y = 1;
                                    }
                                    if (m_nObj[m_nNowObjectNo].n == 5)
                                    {
                                        i = 3;
                                        for (; i <= 5; i++)
                                            if (getInParam(1, 0, i) == 4)
                                                m_nCursor[5].y = 1;
                                    }
                                    // With no match, mx is 1 plus the number of slots 0..5 holding
                                    // code 1. Example: codes [1,0,1,0,0,0] give mx 3. If mx stays
                                    // 1, the menu is skipped, the script keeps running in status 1
                                    // and counter 0 becomes 20.
                                    if (m_nCursor[5].y == 0)
                                    {
                                        i = 0;
                                        for (; i < 6; i++)
                                            if (getInParam(1, 0, i) == 1)
                                                m_nCursor[5].mx = m_nCursor[5].mx + 1;
                                        if (m_nCursor[5].mx == 1)
                                        {
                                            running = true;
                                            m_byScriptStatus = 1;
                                            m_nCounter.Set(0, 20);
                                        }
                                    }
                                    else
                                        m_nCursor[5].mx = 2;
                                    // Mode 1 ends by skipping one operand byte it does not use.
                                    _pos++;
                                }
                                else if (m_nCursor[5].etc == 2)
                                {
                                    m_nCursor[5].x = 0;
                                    m_nCursor[5].y = _scr.Get(_pos++);
                                }
                                else if (m_nCursor[5].etc == 3)
                                {
                                    // Mode 3: mx is 1 plus the number of set 1 slots 0..2 holding
                                    // code 1, and one operand byte is skipped.
                                    m_nCursor[5].mx = 1;
                                    m_nCursor[5].x = 0;
                                    i = 0;
                                    for (; i < 3; i++)
                                        if (getInParam(1, 1, i) == 1)
                                            m_nCursor[5].mx = m_nCursor[5].mx + 1;
                                    _pos++;
                                }
                                else if (m_nCursor[5].etc == 4)
                                {
                                    // A negative operand (0x80..0xFF) starts on the difficulty
                                    // kept in counter 6.
                                    i = (_scr.Get(_pos++) + 128 & 0xff) - 128;
                                    if (i >= 0)
                                        m_nCursor[5].x = i;
                                    else
                                        m_nCursor[5].x = m_nCounter.Get(6);
                                    m_nCursor[5].y = 0;
                                    setRLF(29);
                                    refresh = true;
                                }
                                else if (m_nCursor[5].etc == 5)
                                {
                                    // Mode 5: the operand goes to y, and mx is 3 + y.
                                    m_nCursor[5].y = _scr.Get(_pos++);
                                    m_nCursor[5].x = 0;
                                    m_nCursor[5].mx = 3 + m_nCursor[5].y;
                                }
                                else if (m_nCursor[5].etc == 6)
                                {
                                    m_nCursor[5].x = 0;
                                    _pos++;
                                }
                                else if (m_nCursor[5].etc == 7)
                                {
                                    // Mode 7: the sub-mode is kept in cursor 0 x. With 0, mx is 3.
                                    // With 1, there are seven rows and mx = 7 - 5 + 1 = 3 scroll
                                    // positions for five visible rows. A 2 becomes 1 without any
                                    // further setup.
                                    m_nCursor[0].x = _scr.Get(_pos++);
                                    if (m_nCursor[0].x == 0)
                                    {
                                        m_nCursor[5].x = 0;
                                        m_nCursor[5].mx = 3;
                                    }
                                    else if (m_nCursor[0].x == 1)
                                    {
                                        m_nCursor[5].x = m_nCursor[5].y = 0;
                                        m_nCursor[5].my = 7;
                                        m_nCursor[5].mx = m_nCursor[5].my - 5 + 1;
                                        if (m_nCursor[5].mx < 1)
                                            m_nCursor[5].mx = 1;
                                    }
                                    else if (m_nCursor[0].x == 2)
                                        m_nCursor[0].x = 1;
                                }
                                break;
                            case 3:
                                running = false;
                                // Case 3 builds a list of my names from m_stNameList indices and
                                // stops; a larger list replaces m_stMsg with a new array.
                                m_nCursor[5].my = _scr.Get(_pos++);
                                if (m_nCursor[5].my > m_stMsg.Length)
                                    m_stMsg = new string[m_nCursor[5].my];
                                i = 0;
                                for (; i < m_nCursor[5].my; i++)
                                {
                                    m_stMsg[i] = m_stNameList[_scr.Get(_pos++)];
                                }
                                // The selection comes from counter 0, and mx counts the scroll
                                // starts for five rows. Example: my = 8 gives mx 4, and y = 6
                                // gives top row x = 2, showing rows 2..6.
                                m_nCursor[5].y = m_nCounter.Get(0);
                                m_nCursor[5].mx = m_nCursor[5].my - 5 + 1;
                                if (m_nCursor[5].mx < 1)
                                    m_nCursor[5].mx = 1;
                                m_nCursor[5].x = 0;
                                if (m_nCursor[5].y >= m_nCursor[5].x + 5)
                                    m_nCursor[5].x = m_nCursor[5].y - 5 + 1;
                                setRLF(17);
                                refresh = true;
                                break;
                            case 4:
                                // Case 4 enters status 9 without stopping: mx lines and layout
                                // etc. my is 480+32*mx for etc 0 or 60+8*mx for etc 1, so mx = 3
                                // gives 576 or 84.
                                m_byScriptStatus = 9;
                                m_nCursor[1].mx = _scr.Get(_pos++);
                                m_nCursor[1].etc = _scr.Get(_pos++);
                                // If the array is grown, every line starts empty so the later
                                // appends never meet a null.
                                if (m_nCursor[1].mx > m_stMsg.Length)
                                {
                                    m_stMsg = new string[m_nCursor[1].mx];
                                    j = 0;
                                    for (; j < m_nCursor[1].mx; j++)
                                        m_stMsg[j] = string.Empty;
                                }
                                if (m_nCursor[1].etc == 0)
                                    m_nCursor[1].my = 480 + m_nCursor[1].mx * 32;
                                else if (m_nCursor[1].etc == 1)
                                    m_nCursor[1].my = 60 + m_nCursor[1].mx * 8;
                                m_nCursor[1].x = m_nCursor[1].y = 0;
                                break;
                            case 5:
                                // Case 5 gives m_nEvent and cursor 5 etc the same value in one
                                // chained assignment, shows render flag 29's replacement set (flag
                                // 23 only) and calls datSave(3).
                                m_nCursor[5].etc = m_nEvent = 0x20060000;
                                m_nCursor[0].etc = 0x00030800;
                                m_nCursor[1].x = m_nOpt.file;
                                m_nCursor[1].mx = 4;
                                m_nCursor[1].etc = 1;
                                resetRLF();
                                setRLF(23);
                                refresh = true;
                                datSave(3);
                                break;
                            default:
                                // An unknown FD subcommand stops the script and leaves the status
                                // unchanged.
                                running = false;
                                break;
                        }
                    }
                }
                else
                {
                    // FE/FF end the script: status 0, a zeroed m_byVQ and no current object.
                    running = false;
                    m_byScriptStatus = 0;
                    refresh = true;
                    m_byVQ = UnityEngine.Vector3.zero;
                    m_nNowObjectNo = -1;
                    // Flag 414 is cleared either way; only when wws_present is 0 does it switch to
                    // status 6 with cursor 4 and cursor 5 set up and render flag 23.
                    if (m_byFlags.fGet(414))
                    {
                        if (wws_present == 0)
                        {
                            m_byScriptStatus = 6;
                            m_nCursor[4].my = 1;
                            m_nCursor[4].etc = 0;
                            m_nCursor[5].x = 268960768;
                            setRLF(23);
                            refresh = true;
                        }
                        m_byFlags.fSet(414, false);
                    }
                    // Bits 16..27 equal to 0x2 turn PViewPar off and enable both cameras; plr_v
                    // may be null.
                    if ((m_nEvent & 0x0fff0000) == 0x20000)
                    {
                        PViewPar = 0;
                        cmr.camera.enabled = true;
                        if (plr_v != null)
                            plr_v.camera.enabled = true;
                    }
                    // The last mask also checks bits 8..15, so 0x10050000 from FD case 1 matches,
                    // while a shop event from CommonScrProc 0x0C (0x100501cc) does not.
                    if ((m_nEvent & 0x0fff0000) == 0x20000 || (m_nEvent & 0x0fff0000) == 0x40000 || (m_nEvent & 0x0fffff00) == 0x50000)
                    {
                        m_nCursor[5].etc = m_nEvent;
                        // Flag 400 suppresses a single save and is cleared right after.
                        if (!m_byFlags.fGet(400))
                            datSave(3);
                        setRLF(24);
                        refresh = true;
                    }
                    m_byFlags.fSet(400, false);
                }
            }
            else
            {
				// Every other high nibble goes to CommonScrProc, which returns the next position;
				// bytes it does not know take no operands.
				_pos = CommonScrProc(_ops, _scr, _pos);
            }
        }
        if (refresh)
            readRLF();
        // The next readScrE call resumes here, directly after the command that stopped the loop.
        m_nScriptPos = _pos;
    }

    /// <summary>
    /// Prepares event script n: its offset in blob E comes from entry E. The caller runs it with
    /// readScrE.
    /// </summary>
    public virtual void beginScrE(int n)
    {
        m_byScriptType = 1;
        m_nScriptNo = n;
        // Only the start position is set up; nothing runs until readScrE is called.
        m_nScriptPos = m_nScriptEntry[1].Get(n);
        m_byScriptStatus = 1;
    }

    /// <summary>
    /// Prepares map script n for readScrM (or for a deferred load after chkMap) and records it in
    /// counter 1 as the current map.
    /// </summary>
    public virtual void beginScrM(int n)
    {
        // chkMap later reads the 2-byte map index at this position, and readScrM starts from it.
        m_nScriptPos_m = m_nScriptEntry[0].Get(n);
        // FC k = 0 with a negative operand reloads the map held in counter 1.
        m_nCounter.Set(1, n);
    }

    /// <summary>
    /// Runs the map script prepared by beginScrM: a 2-byte mapEx index, then 35 (spawn), 34 (set a
    /// field), A0 (BGM) and the CommonScrProc commands up to FF. The map prefab goes in slot 1 and
    /// the objects in 2..99; switches come back from flags 450+n and opened treasures from flags
    /// 150+f. The player is not moved.
    /// </summary>
    public virtual void readScrM()
    {
        ByteA _scr = m_byScriptData[0];
        int _pos = m_nScriptPos_m;
        // The first two bytes select the prefab through mapEx and are compared with m_nMapNo to
        // decide whether the loaded map can be kept.
        int i = _scr.Get(_pos, 2);
        int j = 0;
        int k = 0;
        byte _ops;
        string st;
        _pos += 2;
        // Slots 2..99 are rebuilt from scratch on every run, while slots 0 and 1 survive.
        for (j = 2; j < 100; j++)
            if (m_nObj[j] != null)
            {
                if (m_nObj[j].o != null)
                    UnityEngine.Object.Destroy(m_nObj[j].o);
                m_nObj[j] = null;
            }
        // A different map index unloads the prefab; the same index keeps the existing GameObject
        // in slot 1.
        if (i != m_nMapNo)
            deleteMap();
        if (m_nObj[1] == null)
            m_nObj[1] = new OPara();
        if (m_nObj[1].o == null)
            m_nObj[1].o = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("map/map" + mapEx[i]));
        m_nMapNo = i;
        // The as-cast leaves m_nMapBc null when the prefab has no BoxCollider.
        m_nMapBc = m_nObj[1].o.GetComponent(typeof(UnityEngine.BoxCollider)) as UnityEngine.BoxCollider;
        // Unlike readScrE, there is no pause here: the whole script runs until 0xff, and
        // CommonScrProc jumps are followed.
        while ((_ops = _scr.Get(_pos++)) != 0xff)
        {
            if (_ops == 0x35)
            {
                // The same operands as readScrE's 0x35: slot, type, p, then position (y, x, z) in
                // signed tenths and rotation (y, x, z) in signed 5-degree steps.
                i = _scr.Get(_pos++);
                j = _scr.Get(_pos++);
                k = _scr.Get(_pos++);
                st = objEx[j];
                // Same naming rule as readScrE's spawn: a trailing underscore gets the parameter
                // appended.
                if (st.EndsWith("_"))
                    st += k;
                m_nObj[i] = new OPara((UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(st)));
                m_nObj[i].t = j;
                m_nObj[i].p = k;
                // The sbyte casts match readScrE's sign trick; the Vector3 constructor takes x, y,
                // z, so pos+1 (x) comes first and pos (y) second.
                m_nObj[i].o.transform.localPosition = new UnityEngine.Vector3(((sbyte)_scr.Get(_pos + 1)) / 10f, ((sbyte)_scr.Get(_pos)) / 10f, ((sbyte)_scr.Get(_pos + 2)) / 10f);
                m_nObj[i].o.transform.eulerAngles = new UnityEngine.Vector3(((sbyte)_scr.Get(_pos + 4)) * 5f, ((sbyte)_scr.Get(_pos + 3)) * 5f, ((sbyte)_scr.Get(_pos + 5)) * 5f);
                _pos += 6;
            }
            else if (_ops == 0x34)
            {
                i = _scr.Get(_pos++);
                j = _scr.Get(_pos++);
                k = _scr.Get(_pos++);
                // Same rules as readScrE's 34: a selector at or above 100 makes k signed and is
                // reduced to 0..3.
                if (j >= 100)
                {
                    k = (sbyte)k;
                    j -= 100;
                }
                if (m_nObj[i] != null)
                {
                    if (j == 0)
                        m_nObj[i].p = k;
                    if (j == 1)
                        m_nObj[i].m = k;
                    if (j == 2)
                        m_nObj[i].n = k;
                    if (j == 3)
                        m_nObj[i].e = k;
                }
            }
            else if (_ops == 0xa0)
            {
                // Read as signed, so 100 and 101 have the same special meaning as in readScrE's
                // A0.
                i = (sbyte)_scr.Get(_pos++);
                if (i == 101)
                    m_nFieldSoundID = nowBgm;
                else
                    playBGM((i == 100) ? m_nFieldSoundID : i);
            }
            else
                _pos = CommonScrProc(_ops, _scr, _pos);
        }
        for (i = 2; i < 100; i++)
            if (m_nObj[i] != null)
            {
                // Treasures (type 10) keep their n into m_nTrg; every other object keeps its
                // switch in flag 450+n.
                if (m_nObj[i].t == 10)
                {
                    // An opened treasure gets e = 0xff and switch 1, the same state readScrE case
                    // 7 gives it on opening.
                    if (m_byFlags.fGet(150 + m_nTrg[m_nObj[i].n].f))
                    {
                        m_nObj[i].e = 0xff;
                        m_nObj[i].o.SendMessage("setSwitch", 1, UnityEngine.SendMessageOptions.DontRequireReceiver);
                    }
                }
                else if (m_byFlags.fGet(450 + m_nObj[i].n))
                    m_nObj[i].o.SendMessage("setSwitch", 2, UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
    }

    /// <summary>
    /// The commands readScrE hands on (and readScrM's others); pos is just after the opcode and the
    /// position after the command is returned. w = 2-byte signed, a24 = 3-byte absolute offset in
    /// scr, c = counter, f = flag as w: 01 a24 goto; 02/03/04 c w a24 goto if counter c ==, <, > w;
    /// 05 c w set; 06 c w add; 07 c d copy counter d; 08/09 f set/clear; 0A/0B f a24 goto if the
    /// flag is set/clear; 0C s town shop with list s; 0D town smithy. Any other byte does nothing.
    /// </summary>
    public virtual int CommonScrProc(byte ops, ByteA scr, int pos)
    {
        // c and w are read for every opcode, even those that ignore them; w is the 2-byte value at
        // pos+1.
        int c = scr.Get(pos);
        int w = scr.Get(pos + 1, 2);
        switch (ops)
        {
            case 0x01:
                // The target is an absolute offset in scr, not relative to pos.
                return scr.Get(pos, 3);
            case 0x02:
                // The fall-through skips c (1), w (2) and the target (3). Example: counter 3 = 5
                // with 02 03 0005 makes the jump.
                return (m_nCounter.Get(c) == w) ? scr.Get(pos + 3, 3) : pos + 6;
            case 0x03:
                return (m_nCounter.Get(c) < w) ? scr.Get(pos + 3, 3) : pos + 6;
            case 0x04:
                return (m_nCounter.Get(c) > w) ? scr.Get(pos + 3, 3) : pos + 6;
            case 0x05:
                m_nCounter.Set(c, w);
                return pos + 3;
            case 0x06:
                m_nCounter.Set(c, m_nCounter.Get(c) + w);
                return pos + 3;
            case 0x07:
                // 07 has two one-byte operands: destination c, then source d.
                m_nCounter.Set(c, m_nCounter.Get(scr.Get(pos + 1)));
                return pos + 2;
            case 0x08:
            case 0x09:
                // 08 and 09 take a 2-byte flag number at pos, so c and w do not apply here.
                m_byFlags.fSet(scr.Get(pos, 2), ops == 0x08);
                return pos + 2;
            case 0x0a:
            case 0x0b:
                // 0A jumps when the flag is set and 0B when it is clear; otherwise 2 + 3 bytes are
                // skipped.
                return (m_byFlags.fGet(scr.Get(pos, 2)) == (ops == 0x0a)) ? scr.Get(pos + 2, 3) : pos + 5;
            case 0x0c:
                // Packs 1, 5, 1 and list c into bits 28, 16..27, 8..15 and 0..7; c = 3 gives
                // 0x10050103.
                m_nEvent = (1 << 28) + (0x005 << 16) + (0x01 << 8) + c;
                return pos + 1;
            case 0x0d:
                m_nEvent = (1 << 28) + (0x005 << 16) + (0x02 << 8);
                // 0D consumes no operand and returns pos unchanged.
                break;
        }
        return pos;
    }

    /// <summary>
    /// True when the map prepared by beginScrM needs another prefab than the one in slot 1.
    /// </summary>
    public virtual bool chkMap()
    {
        // True also when slot 1 or its GameObject is missing, which is how deleteMap and FD cases
        // 0 and 1 force a reload.
        return m_nObj[1] == null || m_nObj[1].o == null || m_byScriptData[0].Get(m_nScriptPos_m, 2) != m_nMapNo;
    }

    /// <summary>
    /// Destroys the map GameObject but keeps slot 1's OPara; clearing m_nMapBc and setting m_nMapNo
    /// to -1 makes chkMap true and readScrM reload the prefab. unLoad runs last, after the destroy.
    /// </summary>
    public virtual void deleteMap()
    {
        if (m_nObj[1] != null && m_nObj[1].o != null)
        {
            UnityEngine.Object.Destroy(m_nObj[1].o);
            m_nObj[1].o = null;
        }
        m_nMapBc = null;
        m_nMapNo = -1;
        unLoad();
    }

    /// <summary>
    /// Bought unlock b (bit b of wws_merchandise) sets every flag listed in m_nPayUL[b].
    /// </summary>
    public virtual void setULMap()
    {
        int i;
        int j;
        // Example: wws_merchandise 0b101 applies entries 0 and 2 of m_nPayUL.
        for (i = 0; i < m_nPayUL.Length; i++)
            if ((wws_merchandise & (1 << i)) != 0)
                for (j = 0; j < m_nPayUL[i].d.Length; j++)
                    m_byFlags.fSet(m_nPayUL[i].d[j], true);
    }

    /// <summary>
    /// tp 2: the held count of the first item whose tab is idx. tp 1: the state code of slot idx
    /// of set sub (sub 0: slots 0..5, sub 1: slots 0..2), kept as flag byte 200 + sub*6 + idx
    /// (flags 1600 + 8*(sub*6 + idx) and up), so scripts set it with the flag commands.
    /// </summary>
    public virtual int getInParam(int tp, int sub, int idx)
    {
        int i;
        if (tp == 2)
        {
            // Only the first item with a matching tab counts; returns 0 when none matches.
            for (i = 0; i < 200; i++)
                if (m_nItem[i] != null && m_nItem[i].tab == idx)
                    return m_nItemHave[i];
            return 0;
        }
        // Any tp other than 2 reads a flag byte; sub 1, idx 2 reads byte 208.
        return m_byFlags.Get(200 + sub * 6 + idx);
    }

    /// <summary>
    /// Message no of the message buffer, or an empty string.
    /// </summary>
    public virtual string getMsgBuf(int no)
    {
        int i;
        // Linear search; with repeated numbers, the first matching index wins.
        for (i = 0; i < MsgBufMax; i++)
            if (MsgBufIdx[i] == no)
                return MsgBuf[i];
        return string.Empty;
    }

    /// <summary>
    /// The battle message line, shown for c frames; c below 0 waits for a press instead.
    /// </summary>
    public virtual void setStrBuf(string s, int c)
    {
        m_stStrBuf = s;
        // A negative c becomes 0x10000, used as the waiting count.
        m_nMsgCnt = (c < 0) ? 0x10000 : c;
    }

    /// <summary>
    /// Fills a template: "#0".."#9" become m_stNameList[0..9] and "#c" counter 0 ("#n" stays a
    /// line break).
    /// </summary>
    public virtual string fStr(string s)
    {
        int i;
        // "#c" is replaced before the digits, and "#10" becomes m_stNameList[1] followed by "0".
        s = s.Replace("#c", m_nCounter.Get(0) + string.Empty);
        for (i = 0; i < 10; i++)
            s = s.Replace("#" + i, m_stNameList[i]);
        return s;
    }
}
