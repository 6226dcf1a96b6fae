/*
 * Runs the online duel flow against a duel server started once per test process and a Steam API
 * signed in as a distinct player for each test instance. DuelWorld gives the test classes their
 * shared steps. It builds the title scene with the duel session, signs the terms form, and wraps a
 * coroutine in a done flag that the engine is stepped toward. It also keeps only this player's
 * requests from everything the server received, and reads the error popup through private fields.
 * The login tests use a local HTTP listener whose replies carry the status code named in the
 * request path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Duel tests share one stand-in duel server; each test signs in to the stand-in Steam as a
/// player of its own.
/// </summary>
public abstract class DuelWorld : World
{
    /// <summary>
    /// Static, so the server starts once and is shared by every test class; Sent keeps tests apart
    /// by filtering on steamID rather than by server.
    /// </summary>
    protected static readonly string Server = DuelServer.Start();
    private static ulong lastId = 76561198000000100;
    /// <summary>
    /// xUnit builds a new instance for each test, and each instance pre-increments the shared
    /// counter, so every test gets an id of its own, e.g. 76561198000000101, then ...102.
    /// </summary>
    protected readonly ulong Me = ++lastId;

    /// <summary>
    /// Runs before any test body, so Online and SignedIn always act as Me unless a test signs Steam
    /// in again as someone else.
    /// </summary>
    protected DuelWorld() => SteamAPI.Start(Me, "Player " + Me);

    /// <summary>The title scene with the duel session, once Steam's callbacks are registered.</summary>
    protected static DuelServerComs Online(List<HeroDataRework> roster = null)
    {
        TitleScene(roster);
        var coms = Content.DuelOnline(Server);
        // Callers start coroutines on the returned coms directly, so these frames must already
        // have run.
        Engine.Step(3);
        return coms;
    }

    /// <summary>Logs in through the sign form, as a first start does.</summary>
    protected static DuelServerComs SignedIn(List<HeroDataRework> roster = null)
    {
        var coms = Online(roster);
        // The terms form must exist before Login starts, or Login takes the no-form path that
        // resets the run.
        Content.Terms();
        // Login is started before the form is signed, so the coroutine is already waiting on the
        // form when SetSigned arrives.
        var done = Begin(coms, coms.Login());
        TermsOfService.Instance.SetSigned(true);
        Assert.True(Engine.StepUntil(done, 100));
        Assert.Equal(DuelServerComs.ComsState.Connected, DuelServerComs.State);
        return coms;
    }

    /// <summary>
    /// Nests the routine inside Track, so done flips only after the whole routine, inner yields
    /// included, has finished. The returned closure reads the captured flag and suits
    /// Engine.StepUntil.
    /// </summary>
    protected static Func<bool> Begin(MonoBehaviour owner, IEnumerator routine)
    {
        bool done = false;
        owner.StartCoroutine(Track());
        return () => done;

        IEnumerator Track()
        {
            yield return routine;
            done = true;
        }
    }

    /// <summary>
    /// Fails the test if the routine has not finished within 100 engine steps.
    /// </summary>
    protected static void Run(MonoBehaviour owner, IEnumerator routine) => Assert.True(Engine.StepUntil(Begin(owner, routine), 100));

    protected List<JObject> Sent(string call) =>
        DuelServer.Received.Where(r => r.call == call && (string)r.body["steamID"] == Me.ToString()).Select(r => r.body).ToList();

    /// <summary>The error popup's text, null while it is hidden.</summary>
    protected static string Popup(DuelServerComs coms)
    {
        var message = (KingMessage)Engine.GetField(coms, "kingMessage");
        // Null while the popup object is inactive, so a test can assert both the text and whether
        // the popup is shown at all.
        return message.gameObject.activeSelf ? ((TMPro.TMP_Text)Engine.GetField(message, "messageText")).text : null;
    }

    /// <summary>
    /// The button argument is the name of a private GameObject field on the popup, e.g.
    /// "buttonMenu".
    /// </summary>
    protected static bool Shows(DuelServerComs coms, string button) => ((GameObject)Engine.GetField(Engine.GetField(coms, "kingMessage"), button)).activeSelf;
}

public class DuelLoginTests : DuelWorld
{
    [Fact]
    public void WithoutASignFormTheRunIsResetAndThePopupSaysSo()
    {
        var coms = Online();
        DuelProgressManager.CurrentTurn = 4;
        // Only Online was called, so no terms form exists. Login resets the turn from 4 to 1,
        // shows the popup with the menu button, and never reaches the server.
        Run(coms, coms.Login());
        Assert.Equal(1, DuelProgressManager.CurrentTurn);
        Assert.Equal("Terms of Service required", Popup(coms));
        Assert.True(Shows(coms, "buttonMenu"));
        Assert.Empty(Sent("Login"));
    }

    [Fact]
    public void SigningSendsTheSignatureOnceWithTheTicketInUpperCaseHex()
    {
        var coms = SignedIn();
        // A new player starts at season 1, arena 0 and no trophies.
        Assert.Equal((1, 0, 0, 0, 0), (DuelServerComs.CurrentSeason, DuelServerComs.CurrentArena, DuelServerComs.TrophyGold, DuelServerComs.TrophySilver, DuelServerComs.TrophyBronze));
        // Clearing the token forces the second Login to contact the server again.
        Engine.RunContextMenu(coms, "Clear Token");
        Run(coms, coms.Login());

        var logins = Sent("Login");
        // The first login carries signature true; the second has no signature key, which the cast
        // reads as null.
        Assert.Equal(new bool?[] { true, null }, logins.Select(l => (bool?)l["signature"]));
        string ticket = (string)logins[0]["ticketCode"];
        Assert.Matches("^[0-9A-F]+$", ticket);
        // The ticket starts with Me's bytes as BitConverter lays them out, written as upper-case
        // hex.
        Assert.StartsWith(Convert.ToHexString(BitConverter.GetBytes(Me)), ticket);
        Assert.True(ticket.Length < 200);
        // Each login asks Steam for a new ticket, so the two differ.
        Assert.NotEqual(ticket, (string)logins[1]["ticketCode"]);
    }

    [Fact]
    public void OnlyAStaleTokenAsksForANewTicket()
    {
        var coms = SignedIn();
        // A fresh token makes this Login send nothing.
        Run(coms, coms.Login());
        Assert.Single(Sent("Login"));

        // A token 51 minutes old counts as stale, so the next Login asks for a new ticket and
        // sends a second request.
        coms.SetField("tokenTime", DateTime.UtcNow.AddMinutes(-51));
        Run(coms, coms.Login());
        Assert.Equal(2, Sent("Login").Count);
        Assert.Equal(DuelServerComs.ComsState.Connected, DuelServerComs.State);
    }

    [Fact]
    public void ASignatureTheServerLacksReopensTheSignForm()
    {
        // The client already believes the terms are signed, but the server has no signature for
        // this new player. The reply reopens the sign form, and the retry after signing sends
        // signature true.
        DuelServerComs.TermSigned = true;
        var coms = Online();
        var terms = Content.Terms();
        var done = Begin(coms, coms.Login());
        Assert.True(Engine.StepUntil(() => ((GameObject)Engine.GetField(terms, "signForm")).activeSelf, 10));
        terms.SetSigned(true);
        Assert.True(Engine.StepUntil(done, 100));
        Assert.Equal(new bool?[] { null, true }, Sent("Login").Select(l => (bool?)l["signature"]));
        Assert.Equal(DuelServerComs.ComsState.Connected, DuelServerComs.State);
    }

    [Theory]
    [InlineData(501, true, false)]
    [InlineData(502, false, true)]
    [InlineData(503, true, true)]
    public void ErrorRepliesRunTheirResetActions(int statusCode, bool losesRun, bool losesToken)
    {
        var coms = Online();
        DuelServerComs.TermSigned = true;
        DuelProgressManager.CurrentTurn = 4;
        // The status code becomes the first path segment, e.g. ".../502/", which the failing
        // server echoes back.
        coms.SetField("uriBase", FailingServer + statusCode + "/");
        Run(coms, coms.Login());
        Assert.Equal(losesRun ? 1 : 4, DuelProgressManager.CurrentTurn);
        Assert.Equal(losesToken ? -1 : 0, (int)Engine.GetField(coms, "serverToken"));
        Assert.Equal($"Error {statusCode}: refused", Popup(coms));
        Assert.True(Shows(coms, "buttonMenu"));
    }

    [Fact]
    public void TheTokenIsKeptInTheSave()
    {
        SignedIn();
        WickedSaveManager.Instance.SaveAll();
        // Restart keeps the save, so the new session must read the signed flag and the token from
        // it; PrepareRoundPvE then succeeds without another login.
        Restart();
        var coms = Online();
        Assert.True(DuelServerComs.TermSigned);
        Run(coms, coms.PrepareRoundPvE());
        Assert.True(coms.PrepareRoundSuccess);
    }

    /// <summary>Answers every call with the status code its address names, as a failing server would.</summary>
    private static readonly string FailingServer = StartFailingServer();

    private static string StartFailingServer()
    {
        // Binding to port 0 lets the OS choose a free port; the probe is stopped so HttpListener
        // can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        // The loop never ends and serves the whole test process. Every reply has the default HTTP
        // status 200, so the client sees the error only in the JSON body.
        Task.Run(async () =>
        {
            while (true)
            {
                var context = await listener.GetContextAsync();
                // For a request to "/502/Login", Segments[1] is "502/" and the trim leaves 502,
                // giving {"statusCode": 502, "error": "refused"}.
                byte[] reply = Encoding.UTF8.GetBytes($"{{\"statusCode\": {context.Request.Url.Segments[1].TrimEnd('/')}, \"error\": \"refused\"}}");
                context.Response.OutputStream.Write(reply);
                context.Response.Close();
            }
        });
        return $"http://127.0.0.1:{port}/";
    }
}

public class DuelRoundTests : DuelWorld
{
    [Fact]
    public void PvELoadsAnotherPlayersPartyForTheTurnWithItsDifficulty()
    {
        SignedIn();
        PartyData.Instance.HeroesRework[0] = HeroDataManager.Instance.allHeroPool[1];
        DuelProgressManager.CurrentTurn = 7;
        // No other player has a party stored for turn 7 yet, so the enemy slots stay empty.
        Run(DuelServerComs.Instance, DuelServerComs.Instance.PrepareRoundPvE());
        Assert.All(DuelPartyData.Instance.EnemyHeroes, Assert.Null);

        Restart();
        // Restart keeps this instance, so Me still names the first player; the second player signs
        // in as Me + 1000 and should be served Me's party.
        SteamAPI.Start(Me + 1000, "Rival");
        var coms = SignedIn();
        DuelProgressManager.CurrentTurn = 7;
        Run(coms, coms.PrepareRoundPvE());

        Assert.True(coms.PrepareRoundSuccess);
        Assert.Equal("warrior", DuelPartyData.Instance.EnemyHeroes[0].ID);
        Assert.Equal(Me.ToString(), DuelPartyData.Instance.EnemyID);
        // The stats come back in the order armor, cdr, dmg.
        Assert.Equal(new[] { "armor", "cdr", "dmg" }, DuelPartyData.Instance.EnemyPartyStats.Select(s => s.Key));
    }

    [Fact]
    public void PvPClearsTheEnemyParty()
    {
        var coms = SignedIn();
        // A leftover enemy in slot 2 proves that PvP clears it rather than merely leaving it
        // empty.
        DuelPartyData.Instance.EnemyHeroes[2] = new DuelHeroCard { ID = "mage" };
        Run(coms, coms.PrepareRoundPvP());
        Assert.True(coms.PrepareRoundSuccess);
        Assert.All(DuelPartyData.Instance.EnemyHeroes, Assert.Null);
    }

    [Fact]
    public void ATransportFailureShowsTheMenuButton()
    {
        var coms = SignedIn();
        // Port 1 on loopback gives a transport failure rather than an HTTP reply, which takes the
        // ConnectionError path.
        coms.SetField("uriBase", "http://127.0.0.1:1/");
        Run(coms, coms.PrepareRoundPvE());
        Assert.False(coms.PrepareRoundSuccess);
        Assert.StartsWith("ConnectionError", Popup(coms));
        Assert.True(Shows(coms, "buttonMenu"));
    }

    [Fact]
    public void AnUnknownTokenIsRefusedAndDropped()
    {
        var coms = SignedIn();
        // The server does not know token 7, so it answers 502 and the session drops to
        // ServerDisconnected.
        coms.SetField("serverToken", 7);
        Run(coms, coms.PrepareRoundPvE());
        Assert.False(coms.PrepareRoundSuccess);
        Assert.Equal("Error 502: Session expired, log in again", Popup(coms));
        Assert.Equal(DuelServerComs.ComsState.ServerDisconnected, DuelServerComs.State);
    }

    [Fact]
    public void EndRunUpdatesTheRankingPointsAndTheTrophies()
    {
        var coms = SignedIn();
        var updates = new List<int>();
        DuelServerComs.OnPointsUpdate += updates.Add;
        DuelProgressManager.CurrentTurn = 10;
        Run(coms, coms.PrepareRoundPvE());
        // A won run at turn 10 yields 20 ranking points, and OnPointsUpdate fires once with that
        // value.
        Run(coms, coms.EndRun(true));
        Assert.Equal(20, DuelServerComs.RankingPointsServer);
        Assert.Equal(new[] { 20 }, updates);

        // The gold trophy shows only after a new login, since the test reads it from the login
        // reply rather than from EndRun.
        Engine.RunContextMenu(coms, "Clear Token");
        Run(coms, coms.Login());
        Assert.Equal(1, DuelServerComs.TrophyGold);
    }

    [Fact]
    public void AvatarsComeFromSteamTopRowUp()
    {
        ulong rival = Me + 2000;
        // A 1x2 avatar in Steam's RGBA layout.
        SteamAPI.AddUser(rival, "Rival", 1, 2, new byte[] { 255, 0, 0, 255, 0, 0, 255, 255 });
        var coms = Online();
        Assert.True(coms.TryGetPlayerData(rival.ToString(), out string name, out Texture2D icon, out bool big));
        Assert.Equal(("Rival", false), (name, big));
        // Texture2D counts y from the bottom, so y = 1 is the top row; red there checks that
        // Steam's top-first rows were flipped.
        Assert.Equal(Color.red, icon.GetPixel(0, 1));

        // The first lookup gives the small avatar (big false); fetching replaces it with the large
        // one.
        Run(coms, coms.FetchPlayerData(rival.ToString()));
        Assert.True(coms.TryGetPlayerData(rival.ToString(), out _, out _, out big));
        Assert.True(big);
    }
}

public class DuelMenuTests : DuelWorld
{
    [Fact]
    public void TheDuelButtonRefusesWithoutSteam()
    {
        // Steam is shut down before the session starts, so the duel button refuses, offers Lethal
        // and Continue, and never enters duel mode.
        SteamAPI.Shutdown();
        var coms = Online();
        Content.DuelMenu().Activate();
        Assert.Equal("Steam not initialized!", Popup(coms));
        Assert.True(Shows(coms, "buttonLethal") && Shows(coms, "buttonContinue"));
        Assert.False(DuelProgressManager.IsGameModeDuel);
    }

    [Theory]
    [InlineData(1, "Duel First")]
    [InlineData(3, "Duel Shop")]
    public void TheDuelButtonSetsDuelModeAndGoesByTheTurn(int turn, string scene)
    {
        // Empty builders let both scenes load by name.
        Engine.RegisterScene("Duel First", () => { });
        Engine.RegisterScene("Duel Shop", () => { });
        Online();
        var button = Content.DuelMenu();
        PartyData.Instance.HeroesRework[0] = HeroDataManager.Instance.allHeroPool[1];
        DuelProgressManager.CurrentTurn = turn;
        button.Activate();
        Assert.True(DuelProgressManager.IsGameModeDuel);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        // Turn 1 goes to Duel First and clears party slot 0; turn 3 resumes in Duel Shop and keeps
        // the hero.
        Assert.Equal(turn == 1, PartyData.Instance.HeroesRework[0] == null);
    }

    [Fact]
    public void ContinueOpensAfterLoginAndAFirstHero()
    {
        Online();
        var screen = Content.DuelScreen(true);
        var button = (Button)Engine.GetField(screen, "button");
        Engine.Step();
        TermsOfService.Instance.SetSigned(true);
        // Signing lets the pending login finish; one more step lets the screen refresh before the
        // button is checked.
        Assert.True(Engine.StepUntil(() => DuelServerComs.State == DuelServerComs.ComsState.Connected, 100));
        Engine.Step();
        Assert.False(button.interactable);

        var shop = UnityEngine.Object.FindObjectOfType<ShopSellerHeroes>();
        // Buying the first offer into slot 2 gives the party its first hero, which unlocks
        // Continue.
        shop.Buy(shop.Offers[0], ((PartyHero[])Engine.GetField(screen, "heroes"))[2]);
        Assert.True(button.interactable);
        Assert.Equal("Continue", ((TMPro.TMP_Text)Engine.GetField(screen, "buttonText")).text);
    }

    [Fact]
    public void ContinueWaitsForAFirstHeroWhenTheServerIsAlreadyConnected()
    {
        Online();
        // State is forced without a login, which shows that the hero rule alone still blocks the
        // button.
        DuelServerComs.State = DuelServerComs.ComsState.Connected;
        var screen = Content.DuelScreen(true);
        Engine.Step();
        Assert.False(((Button)Engine.GetField(screen, "button")).interactable);
    }

    [Fact]
    public void ABoughtOfferJoinsThePartyAtItsSlotAndAFullSlotRefusesAnother()
    {
        Online();
        var slots = (PartyHero[])Engine.GetField(Content.DuelScreen(true), "heroes");
        Engine.Step();
        var shop = UnityEngine.Object.FindObjectOfType<ShopSellerHeroes>();
        var bought = shop.Offers[0];
        bool? isLoad = null;
        bought.gameObject.AddComponent<TooltipAttributeOperator>().OnEnterParty += load => isLoad = load;

        Assert.True(shop.Buy(bought, slots[2]));
        // Slot 2 is now full, so the next offer is refused and the party is unchanged.
        Assert.False(shop.Buy(shop.Offers[0], slots[2]));
        Assert.Equal(new[] { null, null, bought, null }, PartyData.Instance.HeroesRework);
        // OnEnterParty fires with false for a purchase, and the shop drops the bought offer,
        // leaving 2.
        Assert.Equal((bought, false, 2), (slots[2].HeroDataL, isLoad, shop.Offers.Count));
    }

    [Fact]
    public void TrophiesAndTheRoundAreShown()
    {
        Online();
        DuelServerComs.State = DuelServerComs.ComsState.Connected;
        (DuelServerComs.TrophyGold, DuelServerComs.TrophySilver, DuelServerComs.TrophyBronze) = (2, 0, 1);
        DuelProgressManager.CurrentTurn = 3;
        Content.DuelMenu();
        var screen = Content.DuelScreen(false);
        Engine.Step();

        var trophies = UnityEngine.Object.FindObjectOfType<DuelTrophies>();
        var texts = new[] { "gold", "silver", "bronze" }.Select(m => (TMPro.TMP_Text)Engine.GetField(trophies, m + "TrophyText")).ToList();
        // A zero count shows as empty text, and its trophy image is dimmed to alpha 0.5.
        Assert.Equal(new[] { "2", "", "1" }, texts.Select(t => t.text));
        Assert.Equal(0.5f, texts[1].transform.parent.GetComponent<Image>().color.a);
        Assert.Equal("Round 3/10", UnityEngine.Object.FindObjectOfType<DuelLevelIndicator>().GetComponentInChildren<TMPro.TMP_Text>().text);
        // The button is interactable with no hero bought, unlike the DuelScreen(true) cases above.
        Assert.True(((Button)Engine.GetField(screen, "button")).interactable);
    }
}
