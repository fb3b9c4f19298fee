// Stand-in server's in-memory records of players for one run: accounts, pets, items, parties, reward box and friends; and the notices.
using System;
using System.Collections.Generic;

namespace GameServer
{
    class User
    {
        public int Id;
        public bool Seeded;
        public string Udid, Account, Password, Authkey, Name, PushId, Platform;
        public int Level = 1, Exp, Coin, Diamond, DiamondFree;
        public int Energy, MaxEnergy = 5, EnergyBase = 300;
        public DateTime RecoveryTime, LastLogin;
        // Buff windows: 0 exp, 1 coin, 2 atk, 3 hp.
        public DateTime[] BuffStart = new DateTime[4], BuffEnd = new DateTime[4];
        public int NormalFirst = 1, SpecialFirst = 1, LoginDays, Ponta, Over20;
        public string PontaId = string.Empty;
        public int PetBag = 100, ItemBag = 100;
        public List<UserPet> Pets = new List<UserPet>();
        public List<UserItem> Items = new List<UserItem>();
        public List<Party> Parties = new List<Party>();
        public List<Reward> Rewards = new List<Reward>();
        public SortedSet<int> Species = new SortedSet<int>();
        public SortedSet<int> Pages = new SortedSet<int>();
        public SortedSet<int> Missions = new SortedSet<int>();
        public List<int> Friends = new List<int>();
        // Ids of the players who have asked this one to be friends.
        public List<int> Invites = new List<int>();
    }

    class UserPet
    {
        public int Id, PetId, Lv = 1, Enhanced, Exp;
    }

    class UserItem
    {
        public int Id, ItemId, Num;
    }

    class Party
    {
        public int Id, No, Type, Master;
        public int[] Seats = new int[4];
    }

    class Post
    {
        public int Id;
        public string Title, Content;
        public DateTime Start, End;
    }

    class Reward
    {
        public int Id, Type, Title, Source, Desc;
        public string FriendName = string.Empty, Detail, Date;
    }
}
