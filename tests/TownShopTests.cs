// The town (its list of places, the shop, the smithy) and the points shop with bil's store answers.
using System;
using Xunit;
using static Play;

/// <summary>
/// Drives a game host through frames and key presses to check the town's list of places, buying,
/// selling and smithing, and the points shop with the store's answers. Every test starts from Boot,
/// directly or through WorldMap, Town, Open or Store. Town reaches the list by menu input. Open and
/// PointsShop set an event directly and run one frame. Tests then read private fields by name and
/// compare screen text with entries of the English string table.
/// </summary>
public class TownShopTests
{
	/// <summary>
	/// Reads the money field by its name, so asserts check the value the game holds rather than
	/// what is drawn.
	/// </summary>
	static int Money(GameHost h) => F<int>(h.master, "m_nMoney");
	/// <summary>
	/// Looks up entry n of the English string table, so tests compare screen text against the
	/// game's own messages.
	/// </summary>
	static string S(int n) => rstr_en.__rstr__[n];

	// Started on fresh data up to the consent screen, when the tables are loaded; the party as a new game sets it.
	static GameHost Boot()
	{
		GameHost h = Fresh();
		// Runs at most 300 frames until the state is 0x70400; if it never gets there, the loop
		// just ends and the host is returned where it stopped.
		for (int i = 0; i < 300 && State(h) != 0x70400; i++) h.Frame();
		Set(h.master, "m_nFile", new[] { 0, 2, -1, -1, -1, -1 });
		// Item counts are static and outlive a host, so clearing them keeps one test's counts from
		// carrying into the next.
		Array.Clear(Master.m_nItemHave);
		return h;
	}

	// The world map as FD 00 leaves it, its first three places shown.
	static GameHost WorldMap()
	{
		GameHost h = Boot();
		// Sets flags 100 to 129 so that only 100, 101 and 102 are true.
		for (int i = 0; i < 30; i++) Master.m_byFlags.fSet(100 + i, i < 3);
		Master.m_nCounter.Set(5, 0);
		h.master.setWML(5, true);
		foreach (int t in new[] { 21, 6, 17, 18 }) h.master.setRLF(t);
		// Marks entries 169 through 198, with 21, 6, 17 and 18 above, before readRLF reads the
		// marks back.
		for (int i = 0; i < 30; i++) h.master.setRLF(169 + i);
		h.master.readRLF();
		h.master.m_nEvent = 0x10040000;
		// One frame lets the game act on the event just set.
		h.Frame();
		return h;
	}

	// Travel to Riverside (script 4, FD 01) and read the Elder's greeting up to the town's list of places.
	static GameHost Town(int money)
	{
		GameHost h = WorldMap();
		Set(h.master, "m_nMoney", money);
		h.Press("down");
		h.Press("ok");
		h.Press("right");
		h.Press("ok");
		// Presses ok at most 40 times until the state is 0x50000 with script status 1; if the list
		// never shows, the assert below fails the test.
		for (int i = 0; i < 40 && !(State(h) == 0x50000 && F<int>(h.master, "m_byScriptStatus") == 1); i++) h.Press("ok");
		Assert.Contains("Leave town", h.Text());
		return h;
	}

	// The shop (0C 00) or the smithy (0D) as a town script opens it.
	static GameHost Open(int ev, int money)
	{
		GameHost h = Boot();
		Set(h.master, "m_nMoney", money);
		h.master.m_nEvent = ev;
		h.Frame();
		return h;
	}

	// The points shop, its mode set here as WMProc sets it: the tamper check keeps WMProc from opening it on this machine.
	static GameHost PointsShop(GameHost h, int points)
	{
		h.master.iCurrent_Point = points;
		h.master.m_nCursor[0].y = 0;
		h.master.m_nCursor[0].my = 4;
		h.master.m_nBuf = null;
		// The event only takes effect on the frame run next, after the cursor and buffer are set.
		h.master.m_nEvent = 0x10080000;
		h.Frame();
		return h;
	}

	// BUY POINTS, through the first-visit notice and the forced save; the store's answer to the product request
	// (off the iPhone bil fails it at once) or the test's own report that the products came.
	static GameHost Store(int points, bool answered)
	{
		GameHost h = PointsShop(Boot(), points);
		h.Press("ok");
		h.Press("down");
		for (int i = 0; i < 3; i++) h.Press("ok");
		// Holds ok down for exactly one frame by hand, then releases it.
		GameHost.SetKey("ok", true);
		h.Frame();
		GameHost.SetKey("ok", false);
		// When answered, onSuccess is called as the store would call it, before the frame that
		// shows the result.
		if (answered) h.master.Bil.onSuccess();
		h.Frame();
		return h;
	}

	[Fact]
	public void TheTownsListOpensThePlacePicked()
	{
		GameHost h = Town(0);
		Assert.Contains("Shop", h.Text());
		Assert.Contains("Smithy", h.Text());
		h.Press("ok");
		Assert.Equal(0x50100, State(h));
		Assert.Contains(S(159), h.Text());
		h.Press("back");
		Assert.Equal(0x50000, State(h));
		h.Press("down");
		h.Press("ok");
		Assert.Equal(0x50200, State(h));
		Assert.Contains("Bronze Sword", h.Text());
		h.Press("back");
		h.Tap(560, 172); // the frame the script opens the shop in still shows the town, not the smithy
		Assert.Contains("Shop", h.Text());
		Assert.DoesNotContain(S(169), h.Text());
	}

	[Fact]
	public void TheMenuOpensFromTheIdleTownAndAScriptLeavesIt()
	{
		GameHost h = Town(0);
		h.Press("menu");
		Assert.Equal(0x30100, State(h));
		h.Press("back");
		Assert.Equal(0x50000, State(h));
		Assert.Contains("Leave town", h.Text());
		h.Press("up");
		h.Press("ok");
		h.Wait(5);
		Assert.Equal(0x40000, State(h));
	}

	[Fact]
	public void BuyingSpendsMoneyForTheItem()
	{
		GameHost h = Town(100);
		Master.m_nItemHave[0] = 3;
		h.Press("ok");
		h.Press("ok");
		h.Press("ok");
		// Joining the text with #n lets one Contains check that name, price and message appear in
		// this order.
		Assert.Contains("Potion#n20 GOLD#n" + S(162), string.Join("#n", h.Text()));
		h.Press("right");
		h.Press("ok");
		// 100 gold less one potion at 20 leaves 80, and the count goes from 3 to 4.
		Assert.Equal(80, Money(h));
		Assert.Equal(4, Master.m_nItemHave[0]);
		Assert.Equal(new[] { "Potion", "20 GOLD", "×4" }, h.Text().GetRange(h.Text().IndexOf("Potion"), 3));
		Assert.Contains("80 GOLD", h.Text());
	}

	[Fact]
	public void SellingGivesMoneyForTheItem()
	{
		GameHost h = Town(100);
		Master.m_nItemHave[0] = 3;
		h.Press("ok");
		h.Press("right");
		h.Press("ok");
		h.Press("ok");
		h.Press("right");
		h.Press("ok");
		// Selling one potion adds 10, half its buy price of 20: 100 + 10 = 110, and the count
		// drops from 3 to 2.
		Assert.Equal(110, Money(h));
		Assert.Equal(2, Master.m_nItemHave[0]);
	}

	[Fact]
	public void TheSmithyRaisesAWeaponsLevel()
	{
		GameHost h = Town(1000);
		CPara c = F<CPara[]>(h.master, "m_nChara")[0];
		int atk = c.atk;
		Master.m_nItemHave[11] = 5;
		h.Press("down");
		h.Press("ok");
		h.Press("ok");
		h.Press("ok");
		h.Press("right");
		h.Press("ok");
		// c is read from the game's own array, so the level raised by the smithy shows here.
		Assert.Equal(2, c.wlv);
		Assert.True(c.atk > atk);
		// One level costs 200 gold and two of item 11: 1000 - 200 = 800 and 5 - 2 = 3.
		Assert.Equal(800, Money(h));
		Assert.Equal(3, Master.m_nItemHave[11]);
		Assert.Contains("Iron Sword", string.Join(" ", h.Text()));
	}

	[Fact]
	public void ShopRefusesWithoutMoneyOrRoomAndSellingStopsMoneyAt999999()
	{
		GameHost h = Open(0x10050100, 50);
		Assert.Contains(S(159), h.Text());
		Assert.Contains("img/bg_shop", h.Images());
		// With 99 potions, buying one more is refused. With 50 gold, item 1 is refused too, and
		// neither money nor count changes.
		Master.m_nItemHave[0] = 99;
		Master.m_nItemHave[1] = 0;
		h.Press("ok");
		Assert.Contains("Potion", h.Text());
		h.Press("ok");
		Assert.Contains(S(165), h.Text());
		h.Press("ok");
		h.Press("down");
		h.Press("ok");
		Assert.Contains(S(164), h.Text());
		Assert.Equal(50, Money(h));
		Assert.Equal(0, Master.m_nItemHave[1]);

		h.Press("ok");
		h.Press("back");
		h.Press("right");
		h.Press("ok");
		// 999990 + 10 for a potion would make 1000000, so money stops at 999999 while the potion
		// is still sold, 99 going to 98.
		Set(h.master, "m_nMoney", 999990);
		h.Press("ok");
		h.Press("right");
		h.Press("ok");
		Assert.Equal(999999, Money(h));
		Assert.Equal(98, Master.m_nItemHave[0]);
	}

	[Fact]
	public void SmithyRefusesPastTheLastLevelAndWithoutTheLevelOrMaterial()
	{
		GameHost h = Open(0x10050200, 5000);
		CPara c = F<CPara[]>(h.master, "m_nChara")[0];
		Assert.Contains("img/bg_smithy", h.Images());
		Master.m_nItemHave[11] = 1;
		h.Press("ok");
		h.Press("right");
		h.Press("ok");
		Assert.Contains(S(168), h.Text());
		h.Press("ok");
		h.Press("left");
		h.Press("ok");
		Assert.Contains(S(167), h.Text());
		h.Press("ok");
		// Setting the level to 3 by hand makes the next try meet the last level. The asserts show
		// that neither level, material count nor money moved.
		c.wlv = 3;
		h.Press("ok");
		Assert.Contains(S(166), h.Text());
		Assert.Equal(3, c.wlv);
		Assert.Equal(1, c.wsln);
		Assert.Equal(5000, Money(h));
	}

	[Fact]
	public void PointsBuyAnUnlockAndItsDungeonAppearsOnTheWorldMap()
	{
		GameHost h = WorldMap();
		Master m = PointsShop(h, 600).master;
		// No unlock is marked as bought before the exchange.
		m.wws_merchandise = 0;
		for (int i = 0; i < 5; i++) h.Press("ok");
		Assert.Equal(0x80200, State(h));
		h.Press("down");
		h.Press("down");
		h.Press("ok");
		h.Press("right");
		h.Press("ok");
		Assert.Contains(S(180), h.Text());
		h.Press("ok");
		h.Press("back");
		h.Press("right");
		h.Press("ok");
		Assert.Contains(S(186), h.Text());
		// 600 points less the unlock's price leave 100.
		Assert.Equal(100, m.iCurrent_Point);
		h.Press("ok");
		h.Press("back");
		Assert.Equal(0x40000, State(h));
		Assert.Contains("Hidden Cave", h.Text());
	}

	[Fact]
	public void APurchaseOffTheIPhoneStaysUnpaid()
	{
		GameHost h = Store(100, false);
		Assert.Equal(0x80302, State(h));
		// Off the store, the request ends in the suspension message with code 1, and ok then
		// returns the state to 0x80000.
		Assert.Contains(S(193) + " 1  SUSPENSION", h.Text());
		h.Press("ok");
		h.Wait(12);
		Assert.Equal(0x80000, State(h));

		h = Store(100, true);
		h.Press("ok");
		h.Wait(20);
		Assert.Contains(S(193) + " 1  NO STORE", h.Text());
		Assert.Equal(100, h.master.iCurrent_Point);
		h.Press("ok");
		h.Wait(12);
		Assert.Equal(0x80000, State(h));
	}

	[Fact]
	public void APaymentTheStoreReportsIsCreditedOnceAndSaved()
	{
		GameHost h = Store(100, true);
		h.Press("down");
		h.Press("ok");
		// Reporting success twice checks that the 600 points are credited once: 100 + 600 = 700.
		h.master.Bil.onBillingSuccess("OK");
		h.master.Bil.onBillingSuccess("OK");
		h.Wait(12);
		Assert.Contains(S(192) + "  +600 TRP", h.Text());
		Assert.Equal(700, h.master.iCurrent_Point);
		// Zeroing the points and loading them back shows the 700 was saved, not just held in
		// memory.
		h.master.iCurrent_Point = 0;
		h.master.load_CP();
		Assert.Equal(700, h.master.iCurrent_Point);
	}

	[Fact]
	public void ExchangeRefusesWithoutPointsAndAnUnlockBoughtTwice()
	{
		GameHost h = PointsShop(Boot(), 120);
		Master m = h.master;
		// The unlock is marked as already bought, so exchanging it again gives the refusal below.
		m.wws_merchandise = 1;
		for (int i = 0; i < 5; i++) h.Press("ok");
		Assert.Contains("Hidden Cave", h.Text());
		h.Press("down");
		h.Press("ok");
		Assert.Contains(S(181), h.Text());
		h.Press("ok");
		h.Press("down");
		h.Press("ok");
		Assert.Contains(S(183), h.Text());
		Assert.Equal(120, m.iCurrent_Point);
		Assert.Equal(1, m.wws_merchandise);
	}

	[Fact]
	public void PackagesPastThePointCapAreRefused()
	{
		// With 12500 points the next package is refused, as the state stays 0x80301, while the 600
		// package above it still goes on to 0x80302.
		GameHost h = Store(12500, true);
		Assert.Equal(0x80301, State(h));
		Assert.Contains("600 TRP  " + h.master.PayPointDol[1], h.Text());
		h.Press("down");
		h.Press("ok");
		Assert.Equal(0x80301, State(h));
		h.Press("up");
		h.Press("ok");
		Assert.Equal(0x80302, State(h));
	}

	[Fact]
	public void AFailedStoreAnswerIsShownWithItsCode()
	{
		GameHost h = Store(100, true);
		h.Press("ok");
		// The failure text from the store is shown after the code 2, and the points stay at 100.
		h.master.Bil.onBillingFailed("2 PAYMENT CANCELLED");
		h.Wait(12);
		Assert.Contains(S(193) + " 2  2 PAYMENT CANCELLED", h.Text());
		Assert.Equal(100, h.master.iCurrent_Point);
	}

	[Fact]
	public void TheTamperCheckKeepsTheShopKeyClosed()
	{
		GameHost h = Boot();
		Master m = h.master;
		// The tamper check answers true here, and the rest of the test relies on that.
		Assert.True(m.Bil.isClack());
		Master.m_byFlags.fSet(100, true);
		m.setWML(5, true);
		m.m_nEvent = 0x10040000;
		h.Frame();
		// With the check true, the text of entry 9 is not drawn on the world map, and back still
		// leaves the state at 0x40000.
		Assert.DoesNotContain(S(9), h.Text());
		h.Press("back");
		Assert.Equal(0x40000, State(h));
	}
}
