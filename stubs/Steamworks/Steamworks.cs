// Stand-in for the Steamworks.NET bindings of the Steam client: the signed-in user, web-API tickets, persona names, avatars and the callback pump, held in memory.
// The members marked "Host only" are for the host program and tests; the game's scripts never call them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Steamworks
{
    public static class SteamAPI
    {
        internal class Person
        {
            public string Name;
            public int Avatar;
            public bool Loaded;
        }

        internal static bool Running;
        internal static CSteamID User;
        internal static readonly Dictionary<ulong, Person> People = new Dictionary<ulong, Person>();
        internal static readonly List<(int width, int height, byte[] rgba)> Images = new List<(int, int, byte[])>();
        internal static readonly List<object> Handlers = new List<object>();
        internal static readonly List<(ulong call, Action<object> complete)> Completions = new List<(ulong, Action<object>)>();
        private static readonly Queue<Action> pending = new Queue<Action>();
        private static uint tickets;
        private static ulong calls;

        /// <summary>Host only: starts the stand-in, signed in as this user; SteamManager.Initialized is true from now on.</summary>
        public static void Start(ulong steamId, string personaName)
        {
            Shutdown();
            Running = true;
            User = new CSteamID(steamId);
            AddUser(steamId, personaName);
            People[steamId].Loaded = true;
        }

        /// <summary>Host only: stops the stand-in and forgets its users and callbacks.</summary>
        public static void Shutdown()
        {
            Running = false;
            People.Clear();
            Images.Clear();
            Handlers.Clear();
            pending.Clear();
            Completions.Clear();
            SteamUserStats.Reset();
        }

        /// <summary>Host only: a user Steam knows, with an avatar of width x height RGBA pixels, top row first (none when rgba is null).</summary>
        public static void AddUser(ulong steamId, string personaName, int width = 0, int height = 0, byte[] rgba = null)
        {
            var person = new Person { Name = personaName };
            if (rgba != null)
            {
                Images.Add((width, height, rgba));
                person.Avatar = Images.Count;
            }
            People[steamId] = person;
        }

        /// <summary>Raises the callbacks that are due, as SteamManager does each frame.</summary>
        public static void RunCallbacks()
        {
            while (Running && pending.Count > 0) pending.Dequeue()();
        }

        internal static void Post<T>(T data, Action before = null) => pending.Enqueue(() =>
        {
            before?.Invoke();
            foreach (Callback<T> handler in Handlers.OfType<Callback<T>>().ToList()) handler.Func(data);
        });

        /// <summary>Starts a call whose result the call results set for it receive when callbacks run.</summary>
        internal static SteamAPICall_t Call(object result)
        {
            var call = new SteamAPICall_t { m_SteamAPICall = ++calls };
            pending.Enqueue(() =>
            {
                foreach (var (id, complete) in Completions.Where(c => c.call == call.m_SteamAPICall).ToList()) complete(result);
                Completions.RemoveAll(c => c.call == call.m_SteamAPICall);
            });
            return call;
        }

        /// <summary>A stand-in ticket: the user's 64-bit id, the ticket's number and the identity it is for.</summary>
        internal static byte[] MakeTicket(string identity) =>
            BitConverter.GetBytes(User.m_SteamID).Concat(BitConverter.GetBytes(++tickets)).Concat(Encoding.ASCII.GetBytes(identity)).ToArray();
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        internal readonly DispatchDelegate Func;

        private Callback(DispatchDelegate func) => Func = func;

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T>(func);
            SteamAPI.Handlers.Add(callback);
            return callback;
        }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong id) => m_SteamID = id;

        public override string ToString() => m_SteamID.ToString();
    }

    public struct HAuthTicket
    {
        public uint m_HAuthTicket;
    }

    public struct GetTicketForWebApiResponse_t
    {
        public int m_cubTicket;
        public byte[] m_rgubTicket;
    }

    public struct PersonaStateChange_t
    {
        public ulong m_ulSteamID;
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() => SteamAPI.User;

        /// <summary>Makes a ticket for the identity; GetTicketForWebApiResponse_t brings it when callbacks run.</summary>
        public static HAuthTicket GetAuthTicketForWebApi(string pchIdentity)
        {
            byte[] ticket = SteamAPI.MakeTicket(pchIdentity);
            var buffer = new byte[2560];
            ticket.CopyTo(buffer, 0);
            SteamAPI.Post(new GetTicketForWebApiResponse_t { m_cubTicket = ticket.Length, m_rgubTicket = buffer });
            return new HAuthTicket { m_HAuthTicket = BitConverter.ToUInt32(ticket, 8) };
        }
    }

    public static class SteamFriends
    {
        public static string GetFriendPersonaName(CSteamID steamIDFriend) =>
            SteamAPI.People.TryGetValue(steamIDFriend.m_SteamID, out var person) ? person.Name : "[unknown]";

        /// <summary>False when the user's data is already here; else true, and PersonaStateChange_t tells when it is.</summary>
        public static bool RequestUserInformation(CSteamID steamIDUser, bool bRequireNameOnly)
        {
            ulong id = steamIDUser.m_SteamID;
            if (SteamAPI.People.TryGetValue(id, out var person) && person.Loaded)
                return false;
            SteamAPI.Post(new PersonaStateChange_t { m_ulSteamID = id }, () => { if (person != null) person.Loaded = true; });
            return true;
        }

        /// <summary>The avatar's image handle: 0 when there is none, -1 while the user's data has not been asked for.</summary>
        public static int GetLargeFriendAvatar(CSteamID steamIDFriend)
        {
            if (!SteamAPI.People.TryGetValue(steamIDFriend.m_SteamID, out var person) || person.Avatar == 0)
                return 0;
            return person.Loaded ? person.Avatar : -1;
        }

        public static int GetMediumFriendAvatar(CSteamID steamIDFriend) =>
            SteamAPI.People.TryGetValue(steamIDFriend.m_SteamID, out var person) ? person.Avatar : 0;
    }

    public static class SteamUtils
    {
        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
        {
            bool valid = iImage > 0 && iImage <= SteamAPI.Images.Count;
            pnWidth = valid ? (uint)SteamAPI.Images[iImage - 1].width : 0;
            pnHeight = valid ? (uint)SteamAPI.Images[iImage - 1].height : 0;
            return valid;
        }

        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize)
        {
            if (!GetImageSize(iImage, out _, out _) || nDestBufferSize < SteamAPI.Images[iImage - 1].rgba.Length)
                return false;
            SteamAPI.Images[iImage - 1].rgba.CopyTo(pubDest, 0);
            return true;
        }
    }
}
