/*
 * Exercises the weapon, secondary, armour, skin, car and case shops for a new player who starts
 * with 500 cash. Each purchase is followed through the cash or crystal balance and through the
 * PlayerPrefs keys that record what is owned and what is equipped. Weapon rows act as a picker:
 * clicking the selected row lists the choices, the current one included again, and clicking an
 * entry selects it. Several tests end with World.LogIn from a fresh folder, so the asserted
 * balances and owned items must come back from the account.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    [Fact]
    public void WeaponShopPreviewsBuysAndEquipsGunsAttachmentsAndSkins()
    {
        Host host = World.Player(out string name, out _);
        string password = PlayerPrefs.GetString("passw");
        host.Do("click SHOP");
        string screen = host.Show();
        Assert.Contains("WeaponRow(Clone): [RIFLE]", screen);
        // Bars fill to the stat value over 100, so Accuracy 75 gives a fill of 0.75.
        Assert.Contains("Accuracy: Accuracy: 75", screen);
        Assert.Contains("AccuracyIMG: fill 0.75", screen);
        Assert.Contains("DamageMinIMG: fill 0.4", screen);

        Assert.Equal("", host.Do("click Barrel"));
        host.Do("click SILENCER");
        screen = host.Show();
        // The silencer preview lists its gains before the purchase; buying takes 100 of the 500
        // cash and records silencer as the rifle's barrel.
        Assert.Contains("AddAccuracy: +5", screen);
        Assert.Contains("AddRange: +20", screen);
        host.Do("click Buy");
        Assert.Equal(400, PlayerPrefs.GetInt("cash"));
        Assert.Equal("silencer", PlayerPrefs.GetString("riflebarrel"));

        host.Do("click RIFLE");
        // RIFLE appears twice: once as the selected row and once as its own entry in the list of
        // choices.
        Assert.Equal(new[] { "GOLDGUN", "RIFLE", "RIFLE", "SHOTGUN", "SNIPER" },
            host.Show().Split('\n').Where(l => l.StartsWith("WeaponRow(Clone)")).Select(l => l.Split('[', ']')[1]).OrderBy(n => n));
        host.Do("click GOLDGUN");
        screen = host.Show();
        // GOLDGUN can be previewed but offers no Buy button, and goldgunowns is still absent after
        // the final log-in.
        Assert.Contains("Description: Сan't buy", screen);
        Assert.DoesNotContain("[Buy]", screen);

        host.Do("click GOLDGUN");
        host.Do("click SHOTGUN");
        // The shotgun costs 300 of the remaining 400 cash and is equipped at once under
        // Infantrywep.
        host.Do("click Buy");
        Assert.Equal(100, PlayerPrefs.GetInt("cash"));
        Assert.Equal("shotgun", PlayerPrefs.GetString("Infantrywep"));
        host.Do("click SHOTGUN");
        host.Do("click SNIPER");
        // Selecting the sniper changes the damage bar, and buying it uses crystals instead of
        // cash, leaving 0 crystals and still 100 cash.
        Assert.Contains("DamageMinIMG: fill 0.32", host.Show());
        host.Do("click Buy");
        Assert.Equal(0, PlayerPrefs.GetInt("crystals"));
        Assert.Equal("sniper", PlayerPrefs.GetString("Infantrywep"));

        host.Do("click SNIPER");
        host.Do("click RIFLE");
        // Equip switches back to the rifle the player already owns.
        host.Do("click Equip");
        Assert.Equal("rifle", PlayerPrefs.GetString("Infantrywep"));
        host.Do("click Skin");
        host.Do("click TIGER");
        host.Do("click Buy");
        // With 100 cash left, the tiger skin opens the add-money panel instead of being bought.
        Assert.Contains("AddMoneyText: Not enough money", host.Show());

        World.LogIn(name, password);
        // The log-in restores the same balances and ownership flags, including the silencer bought
        // first.
        Assert.Equal(100, PlayerPrefs.GetInt("cash"));
        Assert.Equal(0, PlayerPrefs.GetInt("crystals"));
        Assert.Equal(1, PlayerPrefs.GetInt("sniperowns"));
        Assert.Equal(1, PlayerPrefs.GetInt("shotgunowns"));
        Assert.Equal(1, PlayerPrefs.GetInt("riflesilencer"));
        Assert.False(PlayerPrefs.HasKey("goldgunowns"));
    }

    [Fact]
    public void SecondaryShopStartsOnTheGlockAndBuysSecondaryGuns()
    {
        Host host = World.Player(out _, out _);
        host.Do("click SECONDARY");
        Assert.Contains("WeaponRow(Clone): [GLOCK]", host.Show());
        // The secondary shop opens on the glock and shows the same attachment buttons as the main
        // shop.
        Assert.Contains("[Barrel]", host.Show());
        host.Do("click GLOCK");
        Assert.Equal(new[] { "DEAGLE", "GLOCK", "GLOCK" },
            host.Show().Split('\n').Where(l => l.StartsWith("WeaponRow(Clone)")).Select(l => l.Split('[', ']')[1]).OrderBy(n => n));
        host.Do("click DEAGLE");
        host.Do("click Buy");
        // The deagle costs 250 of the 500 cash and sets Infantrysec, while the primary Infantrywep
        // stays rifle.
        Assert.Equal(250, PlayerPrefs.GetInt("cash"));
        Assert.Equal("deagle", PlayerPrefs.GetString("Infantrysec"));
        Assert.Equal("rifle", PlayerPrefs.GetString("Infantrywep"));

        // The balance shown is stale: the server's is too low, so nothing is bought and the shop is free again.
        PlayerPrefs.SetInt("cash", 500);
        host.Do("click SHOP");
        host.Do("click RIFLE");
        host.Do("click SHOTGUN");
        host.Do("click Buy");
        // The shotgun's 300 is more than 250, so no shotgunowns key appears and the local 500 is
        // overwritten with 250.
        Assert.Equal(250, PlayerPrefs.GetInt("cash"));
        Assert.False(PlayerPrefs.HasKey("shotgunowns"));
        Assert.DoesNotContain("TicTac", host.Show());
    }

    [Fact]
    public void ArmourShopShowsSlotsBarsAndGainsThenBuysAndEquips()
    {
        Host host = World.Player(out _, out _);
        host.Do("click ARMOR");
        Assert.Equal("", host.Do("click Choose Helmet"));
        host.Do("click Helmet1");
        // Clicking Helmet1 makes it the shop's UpgradeArmor and previews +20 health.
        Assert.Equal("Helmet1", ArmorShop.Instance.UpgradeArmor.Name);
        string screen = host.Show();
        Assert.Contains("AddHealthT: +20", screen);
        host.Do("click Buy");
        // The helmet costs 200, leaving 300; once it is equipped, life reads 120, the 100 base
        // plus 20, and the demo player's Helmet1 child becomes active.
        Assert.Equal(300, PlayerPrefs.GetInt("cash"));
        Assert.Equal("Helmet1", PlayerPrefs.GetString("InfantryHelmet"));
        screen = host.Show();
        Assert.Contains("Health: Life:120", screen);
        Assert.True(PlayerStats.Instance.DemoPlayer.transform.Find("Helmet1").gameObject.activeSelf);
    }

    [Fact]
    public void SkinShopBrowsesBuysAndEquipsCharacterSkins()
    {
        Host host = World.Player(out _, out string folder);
        host.Do("click STATS");
        Assert.Contains("Description: Equiped", host.Show());
        // > moves to the next skin, Desert, which is put on the demo player's material and priced
        // at 300.
        host.Do("click >");
        Assert.Equal("Desert", PlayerStats.Instance.DemoPlayer.GetComponent<Renderer>().material.name);
        Assert.Contains("PriceField: 300", host.Show());
        host.Do("click Buy skin");
        // Buying Desert leaves 200 cash and equips it at once.
        Assert.Equal(200, PlayerPrefs.GetInt("cash"));
        Assert.Equal("Desert", PlayerPrefs.GetString("InfantrySkin"));

        // Restarted, the shop selects Default while Desert is worn: a gun is still bought.
        host = World.Client(folder);
        host.Do("click SECONDARY");
        host.Do("click GLOCK");
        host.Do("click GLOCK");
        host.Do("click Buy");
        // The glock costs 50 here, leaving 150, and is recorded as owned.
        Assert.Equal(150, PlayerPrefs.GetInt("cash"));
        Assert.Equal(1, PlayerPrefs.GetInt("glockowns"));
        host.Do("click STATS");
        host.Do("click <");
        // < goes back to Default, which can be equipped straight away.
        host.Do("click Equip skin");
        Assert.Equal("Default", PlayerPrefs.GetString("InfantrySkin"));
    }

    [Fact]
    public void CarShopListsPreviewsBuysAndEquipsCarsAndUpgrades()
    {
        Host host = World.Player(out string name, out _);
        string password = PlayerPrefs.GetString("passw");
        host.Do("click CARS");
        string screen = host.Show();
        Assert.Contains("CarRow(Clone): [JEEP]", screen);
        // Besides the cars, the list has weapon and armor rows for the selected car's upgrades.
        Assert.Contains("CarRow(Clone): [weapon]", screen);
        Assert.Contains("CarRow(Clone): [armor]", screen);
        host.Do("click weapon");
        host.Do("click MINIGUN");
        Assert.Contains("CarRow(Clone): [MINIGUN]", host.Show());
        host.Do("click Buy");
        // The minigun costs 300, leaving 200, and is stored for the jeep under jeepweapon.
        Assert.Equal(200, PlayerPrefs.GetInt("cash"));
        Assert.Equal("minigun", PlayerPrefs.GetString("jeepweapon"));
        host.Do("click JEEP");
        host.Do("click TANK");
        host.Do("click Buy");
        // Buying the tank makes it the class's car; its owns key holds 300, and jeepowns reads 100
        // after the log-in.
        Assert.Equal(300, PlayerPrefs.GetInt("tankowns"));
        Assert.Equal("tank", PlayerPrefs.GetString("Infantrycar"));

        World.LogIn(name, password);
        Assert.Equal(300, PlayerPrefs.GetInt("tankowns"));
        Assert.Equal(100, PlayerPrefs.GetInt("jeepowns"));
        // The jeep keeps its minigun ownership and its equipped weapon while the tank is the
        // equipped car.
        Assert.Equal(1, PlayerPrefs.GetInt("jeepminigun"));
        Assert.Equal("minigun", PlayerPrefs.GetString("jeepweapon"));
        Assert.Equal("tank", PlayerPrefs.GetString("Infantrycar"));
    }

    [Fact]
    public void CasesChargeCrystalsAndGrantPrizes()
    {
        Host host = World.Player(out _, out _);
        // xp is set to 300 so the xp prize can be checked as a range above it.
        PlayerPrefs.SetInt("xp", 300);
        host.Do("click CASES");
        host.Do("click Case X5");
        // Case X5 spends the crystals down to 0 and grants extra xp, extra cash and one rifle
        // skin, either camo or tiger.
        Assert.Equal(0, PlayerPrefs.GetInt("crystals"));
        Assert.InRange(PlayerPrefs.GetInt("xp"), 320, 499);
        Assert.Contains("PrizeCaseDescription: ", host.Show());
        Assert.True(PlayerPrefs.GetInt("cash") > 500);
        Assert.Contains(new[] { "camo", "tiger" }, s => PlayerPrefs.GetInt("rifle" + s) == 1);
        host.Do("click Take prize");
        host.Do("click CASES");
        host.Do("click Case X5");
        // With no crystals left, a second X5 case opens the add-money panel.
        Assert.Contains("AddMoneyText: Not enough money", host.Show());
    }

    [Fact]
    public void BigCaseTiersAddXpCashWeaponsAndCrystals()
    {
        Host host = World.Player(out string name, out _);
        string password = PlayerPrefs.GetString("passw");
        // 600 crystals are added through PFab, and Run(1) is called before the shop is used.
        PFab.Instance.AddIronCrystal(600);
        host.Run(1);
        PlayerPrefs.SetInt("xp", 300);
        host.Do("click CASES");
        host.Do("click Case X100");
        // The crystal count after X100 is exact, while the xp, cash and weapon prizes vary within
        // ranges.
        Assert.Equal(505, PlayerPrefs.GetInt("crystals"));
        Assert.InRange(PlayerPrefs.GetInt("xp"), 800, 2299);
        Assert.InRange(PlayerPrefs.GetInt("cash"), 5500, 10499);
        Assert.True(PlayerPrefs.GetInt("sniperowns") == 1 || PlayerPrefs.GetInt("shotgunowns") == 1);
        int xp = PlayerPrefs.GetInt("xp");
        host.Do("click Take prize");
        host.Do("click CASES");
        host.Do("click Case X500");
        // After X500 the crystal count falls in a range, not at one value, and xp rises by between
        // 5000 and 49999.
        Assert.InRange(PlayerPrefs.GetInt("crystals"), 205, 405);
        Assert.InRange(PlayerPrefs.GetInt("xp"), xp + 5000, xp + 49999);
        int crystals = PlayerPrefs.GetInt("crystals");
        World.LogIn(name, password);
        // A log-in from a fresh folder must return exactly the same crystal count.
        Assert.Equal(crystals, PlayerPrefs.GetInt("crystals"));
    }
}
