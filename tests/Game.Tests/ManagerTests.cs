/*
 * Checks GoodsManager, CurrencyManager, TimerManager and PlayerPrefsManager inside the shared
 * in-process game. Each test notes the state it will change, such as the equipped skin, gold or a
 * time key, asserts relative values, and puts that state back at the end.
 */
using System.Collections.Generic;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's managers in this process, each test restoring what it changed.</summary>
    public class ManagerTests
    {
        [Fact]
        public void GoodsAreOwnedCountedSpentAndEquippedWithTheirCallbacks()
        {
            InProcess.Game();
            const string key = "98k_9";
            string used = GoodsManager.GetUseGoods(GoodsType.WeaponSkin, "98k_0");
            // Adding minus the current count zeroes the key whatever earlier runs left.
            GoodsManager.AddGoods(GoodsType.WeaponSkin, key, -GoodsManager.GetCount(GoodsType.WeaponSkin, key));
            int calls = 0;
            ED_Void cb = () => calls++;
            GoodsManager.AddCallback(GoodsType.WeaponSkin, key, cb);

            // A skin that is not owned cannot be equipped.
            Assert.False(GoodsManager.UseGoods(GoodsType.WeaponSkin, key));
            GoodsManager.AddGoods(GoodsType.WeaponSkin, key, "test");
            GoodsManager.AddGoods(GoodsType.WeaponSkin, key, "test");
            Assert.True(GoodsManager.IsHaveGoods(GoodsType.WeaponSkin, key));
            // Two adds with a reason still leave a count of 1.
            Assert.Equal(1, GoodsManager.GetCount(GoodsType.WeaponSkin, key));
            // The numeric add returns the new count: 1 + 2 = 3.
            Assert.Equal(3, GoodsManager.AddGoods(GoodsType.WeaponSkin, key, 2));
            // Spending 4 of 3 is refused and leaves the count unchanged.
            GoodsManager.ExpendGoods(GoodsType.WeaponSkin, key, 4);
            Assert.Equal(3, GoodsManager.GetCount(GoodsType.WeaponSkin, key));
            Assert.True(GoodsManager.UseGoods(GoodsType.WeaponSkin, key));
            // The equipped skin now reads back instead of the "98k_0" default.
            Assert.Equal(key, GoodsManager.GetUseGoods(GoodsType.WeaponSkin, "98k_0"));
            GoodsManager.ExpendGoods(GoodsType.WeaponSkin, key, 3);
            Assert.False(GoodsManager.IsHaveGoods(GoodsType.WeaponSkin, key));
            // Three calls match the three changes that moved the count: 0→1, 1→3 and 3→0.
            Assert.Equal(3, calls);

            GoodsManager.RemoveCallback(GoodsType.WeaponSkin, key, cb);
            GoodsManager.AddGoods(GoodsType.WeaponSkin, key, 0);
            Assert.Equal(3, calls);
            // Re-equips the skin that was in use before the test.
            GoodsManager.UseGoods(GoodsType.WeaponSkin, used);
        }

        [Fact]
        public void GoldIsAddedAndSpentWithItsBalanceEvent()
        {
            InProcess.Game();
            CurrencyManager.CurrencyData gold = Singleton<CurrencyManager>.Instance.GetCurrency(CurrencyType.Gold);
            int before = gold.i_Count;
            List<int> seen = new List<int>();
            ED_Void_I cb = seen.Add;
            gold.ED_OnBalanceChanged += cb;
            Singleton<CurrencyManager>.Instance.Add(CurrencyType.Gold, 30, "test");
            Singleton<CurrencyManager>.Instance.Use(CurrencyType.Gold, 20, "test");
            gold.ED_OnBalanceChanged -= cb;

            // The event passes the balance after each change; from 50 it would pass 80, then 60.
            Assert.Equal(new[] { before + 30, before + 10 }, seen);
            Assert.Equal(before + 10, PlayerPrefsManager.GetInt("Currency_Gold"));
            // Spends the remaining 10 so the balance returns to where it started.
            Singleton<CurrencyManager>.Instance.Use(CurrencyType.Gold, 10, "test");
        }

        [Fact]
        public void TimersFireRepeatAndAreKilledById()
        {
            InProcess.Game();
            TimerManager timers = Singleton<TimerManager>.Instance;
            int once = 0, every = 0, killed = 0;
            object owner = new object();
            timers.DoTime(0.5f, () => once++);
            timers.DoTime(0.2f, 0.25f, () => every++).SetId("ManagerTests");
            timers.DoTime(0.1f, () => killed++).SetId(owner);
            // The owner's timer is killed before its 0.1 s fire.
            timers.DoKill(owner);

            InProcess.Wait(0.4f);
            // The repeating timer fires at 0.2 s and then every 0.25 s, so by 0.4 s it has fired
            // once; by 1.0 s it has fired at 0.2, 0.45, 0.7 and 0.95, four times.
            Assert.Equal((0, 1), (once, every));
            InProcess.Wait(0.6f);
            Assert.Equal((1, 4, 0), (once, every, killed));
            // A different string instance with the same text still kills the timer, so ids are
            // matched by equality.
            timers.DoKill(new string("ManagerTests".ToCharArray()));
            InProcess.Wait(0.5f);
            Assert.Equal((1, 4), (once, every));
        }

        [Fact]
        public void OfflineTimeKeyMeasuresSinceItWasSetUntilDeleted()
        {
            InProcess.Game();
            const string key = "OfflineEarnings";
            string saved = PlayerPrefsManager.HasTimeKey(key) ? PlayerPrefsManager.GetString(key) : null;
            PlayerPrefsManager.DeleteKey(key);
            Assert.False(PlayerPrefsManager.HasTimeKey(key));
            // With no key, the default -1 is returned.
            Assert.Equal(-1, PlayerPrefsManager.GetActionTime(key, -1));

            PlayerPrefsManager.SetActionTime(key);
            Thread.Sleep(300);
            Assert.True(PlayerPrefsManager.HasTimeKey(key));
            // The upper bound of 30 s leaves room for a slow machine.
            Assert.InRange(PlayerPrefsManager.GetActionTime(key, -1), 0.29, 30);
            PlayerPrefsManager.DeleteKey(key);
            Assert.False(PlayerPrefsManager.HasTimeKey(key));
            Assert.Equal(-1, PlayerPrefsManager.GetActionTime(key, -1));
            // Restores the time key if one was saved before the test.
            if (saved != null) PlayerPrefsManager.SetString(key, saved);
        }
    }
}
