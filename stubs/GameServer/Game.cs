// Stand-in for the game's API server: each method computes its reply from the request, the run's players and the tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class Game
    {
        const string All = "info party pets items rewards book friends invites missions posts";
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly string[] BuffNames = { "exp", "coin", "atk", "hp" };

        readonly Tables tables;
        readonly object gate = new object();
        readonly Random random = new Random(1);
        readonly List<User> users = new List<User>();
        readonly List<Post> posts = new List<Post>();
        // Records removed during the current call, sent once with their delete flags.
        readonly List<UserPet> gonePets = new List<UserPet>();
        readonly List<UserItem> goneItems = new List<UserItem>();
        readonly List<Reward> goneRewards = new List<Reward>();
        int nextUser = 101, nextPet = 1, nextItem = 1, nextReward = 1, nextParty = 1;

        public Game(Tables tables)
        {
            this.tables = tables;
            SeedPlayers();
            SeedPosts();
        }

        static DateTime Now
        {
            get { return new DateTime(DateTime.Now.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond); }
        }

        /// <summary>
        /// Answers one request body {serviceName, methodName, parameters[]} with the reply text.
        /// </summary>
        public string Call(string body)
        {
            JsonObject reply;
            lock (gate)
            {
                gonePets.Clear();
                goneItems.Clear();
                goneRewards.Clear();
                string method = string.Empty;
                try
                {
                    JsonObject request = JsonNode.Parse(body).AsObject();
                    method = Tables.S(request, "methodName");
                    List<string> p = new List<string>();
                    JsonArray parameters = request["parameters"] as JsonArray;
                    if (parameters != null)
                    {
                        foreach (JsonNode n in parameters)
                        {
                            p.Add(n == null ? string.Empty : n.ToString());
                        }
                    }
                    reply = Dispatch(method, p);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("GameServer: " + method + ": " + e.Message);
                    reply = Error("ERROR_0003");
                }
            }
            return reply.ToJsonString(Options);
        }

        JsonObject Dispatch(string method, List<string> p)
        {
            if (method == "login")
            {
                return Login(p);
            }
            if (method == "register")
            {
                return Register(p);
            }
            // These calls send the authkey last, with their one argument between id and key.
            bool keyLast = method == "search_user_friend_list" || method == "add_user_friend_list" || method == "agree_user_friend_list"
                || method == "disagree_user_friend_list" || method == "add_user_collection_book";
            User u = users.FirstOrDefault(x => !x.Seeded && x.Id.ToString() == Arg(p, 0) && x.Authkey == Arg(p, keyLast ? 2 : 1));
            if (u == null)
            {
                return Error("ERROR_0002");
            }
            List<string> a = keyLast ? new List<string> { Arg(p, 1) } : p.Skip(2).ToList();
            Regen(u);
            u.LastLogin = Now;
            switch (method)
            {
                case "set_user_password": return SetPassword(u, a);
                case "get_user_master_list": return Sync(u, All);
                case "get_user_friend_list": return Sync(u, "friends helpers");
                case "get_user_friend_list_agree": return Sync(u, "invites");
                case "search_user_friend_list": return SearchFriend(u, a);
                case "add_user_friend_list": return AddFriend(u, a);
                case "agree_user_friend_list": return AgreeFriend(u, a);
                case "disagree_user_friend_list": return DisagreeFriend(u, a);
                case "commodity_store_buy": return StoreBuy(u, a);
                case "set_user_party_member_seat": return SetParty(u, a);
                case "use_user_item": return UseItem(u, a);
                case "sell_user_item": return SellItem(u, a);
                case "draw_card": return DrawCard(u, a);
                case "sell_user_pet": return SellPet(u, a);
                case "strengthen_pet": return Strengthen(u, a);
                case "get_user_reward_box_list": return Sync(u, "rewards");
                case "get_user_reward": return GetReward(u, a);
                case "mission_check_energy": return CheckEnergy(u, a);
                case "mission_check_reward": return CheckReward(u, a);
                case "get_user_mission_complete_list_all": return Sync(u, "missions friends helpers");
                case "verify_google_play_shop":
                case "verify_ios_play_shop":
                    // No store stands behind this server, so no receipt is ever found paid.
                    return Error("ERROR_0006");
                case "get_user_collection_book": return Sync(u, "book");
                case "add_user_collection_book": return AddCollectBook(u, a);
                case "set_user_ponta_id":
                    u.PontaId = Arg(a, 0);
                    return Sync(u, "info");
                case "del_user_ponta_id":
                    u.PontaId = string.Empty;
                    return Sync(u, "info");
                case "set_over20":
                    u.Over20 = Int(Arg(a, 0));
                    return Sync(u, "info");
                case "ponta_roulette": return Roulette(u, a);
                case "set_user_name":
                    if (Arg(a, 0).Length == 0)
                    {
                        return Message(5078);
                    }
                    u.Name = Arg(a, 0);
                    return Sync(u, "info");
            }
            return Error("ERROR_0001");
        }

        // ---- accounts

        /// <summary>
        /// Mode "2" moves the account to this device; any other mode is the automatic login of the device that holds it.
        /// </summary>
        JsonObject Login(List<string> p)
        {
            User u = users.FirstOrDefault(x => !x.Seeded && x.Account == Arg(p, 0));
            if (Arg(p, 3) == "2")
            {
                if (u == null || u.Password != Arg(p, 1))
                {
                    return Message(5009);
                }
                u.Udid = Arg(p, 2);
                u.PushId = Arg(p, 4);
                u.Platform = Arg(p, 5);
            }
            else if (u == null)
            {
                return Error("ERROR_1003");
            }
            else if (u.Password != Arg(p, 1))
            {
                return Error("ERROR_0051");
            }
            else if (u.Udid != Arg(p, 2))
            {
                return Error("ERROR_0086");
            }
            u.Authkey = Guid.NewGuid().ToString("N");
            Regen(u);
            DateTime today = Now.Date;
            if (u.LastLogin.Date != today)
            {
                u.LoginDays = u.LastLogin.Date == today.AddDays(-1) ? u.LoginDays + 1 : 1;
                LoginReward(u);
            }
            u.LastLogin = Now;
            return Sync(u, All);
        }

        JsonObject Register(List<string> p)
        {
            User u = new User
            {
                Id = nextUser++,
                Udid = Arg(p, 0),
                Name = Arg(p, 1),
                PushId = Arg(p, 2),
                Platform = Arg(p, 3),
                Password = Code("0123456789abcdefghijkmnpqrstuvwxyz", 8),
                Authkey = Guid.NewGuid().ToString("N"),
                Coin = 3000,
                DiamondFree = 10,
                LoginDays = 1,
                LastLogin = Now,
                RecoveryTime = Now
            };
            do
            {
                u.Account = Code("0123456789", 10);
            }
            while (users.Any(x => x.Account == u.Account));
            u.Energy = u.MaxEnergy;
            // One pet of each element, of the lowest rarity, fills the four seats of the main party.
            Party party = new Party { Id = nextParty++, No = 1, Type = 2 };
            for (int kind = 0; kind < 4; kind++)
            {
                JsonObject row = tables.Rows("Pet_C").Where(r => Tables.I(r, "PetKind") == kind)
                    .OrderBy(r => Tables.I(r, "PetRare")).ThenBy(r => Tables.I(r, "ID")).FirstOrDefault();
                if (row != null)
                {
                    party.Seats[kind] = AddPet(u, Tables.I(row, "ID"), 1).Id;
                }
            }
            party.Master = party.Seats.FirstOrDefault(s => s != 0);
            u.Parties.Add(party);
            // Three of each battle item (ItemType 1), one of each other item (2) and five of each ticket (3).
            foreach (JsonObject item in tables.Rows("Item_C"))
            {
                int type = Tables.I(item, "ItemType");
                AddItem(u, Tables.I(item, "ID"), type == 1 ? 3 : type == 3 ? 5 : 1);
            }
            LoginReward(u);
            // The first seeded player has asked to be friends and left a gift (String_C 1905 "Friend Gift").
            User inviter = users.FirstOrDefault(x => x.Seeded);
            JsonObject gift = tables.Rows("Item_C").FirstOrDefault();
            if (inviter != null)
            {
                u.Invites.Add(inviter.Id);
            }
            if (inviter != null && gift != null)
            {
                AddReward(u, "item:" + Tables.I(gift, "ID") + ",1", 1905, 1905, inviter.Name);
            }
            users.Add(u);
            return Sync(u, All);
        }

        JsonObject SetPassword(User u, List<string> a)
        {
            if (Arg(a, 0).Length < 4)
            {
                return Message(5050);
            }
            u.Password = Arg(a, 0);
            return Sync(u, "info");
        }

        /// <summary>
        /// Three other players with the account ids 1000000001 to 1000000003; the first one invites every new player.
        /// </summary>
        void SeedPlayers()
        {
            string[] names = { "Taro", "Hanako", "Jiro" };
            List<JsonObject> stages = tables.Rows("Points_C");
            for (int i = 0; i < names.Length; i++)
            {
                User s = new User { Id = i + 1, Seeded = true, Account = "100000000" + (i + 1), Name = names[i], LastLogin = Now.AddHours(-3 * (i + 1)) };
                JsonObject lv = tables.Row("LV_C", "lv", 5 + 5 * i);
                s.Exp = Tables.I(lv, "Player");
                s.Level = UserLevel(s.Exp);
                JsonObject pet = tables.Rows("Pet_C").Where(r => Tables.I(r, "PetKind") == i).OrderByDescending(r => Tables.I(r, "PetRare")).FirstOrDefault()
                    ?? tables.Rows("Pet_C").FirstOrDefault();
                if (pet != null)
                {
                    UserPet leader = AddPet(s, Tables.I(pet, "ID"), 5 * (i + 1));
                    s.Parties.Add(new Party { Id = nextParty++, No = 1, Type = 2, Master = leader.Id, Seats = new[] { leader.Id, 0, 0, 0 } });
                }
                foreach (JsonObject stage in stages.Take(i + 1))
                {
                    s.Missions.Add(Tables.I(stage, "ID"));
                }
                users.Add(s);
            }
        }

        /// <summary>
        /// Two notices for every player, open from yesterday and today for a month.
        /// </summary>
        void SeedPosts()
        {
            DateTime today = Now.Date;
            posts.Add(new Post { Id = 1, Title = "Welcome", Content = "Win a stage on the map to open the next one.", Start = today.AddDays(-1), End = today.AddDays(30) });
            posts.Add(new Post { Id = 2, Title = "Ponta roulette", Content = "Five tickets spin the roulette for points and prizes.", Start = today, End = today.AddDays(30) });
        }

        /// <summary>
        /// The LoginReward_C rows of the login day (counted round the table's days) go to the reward box.
        /// </summary>
        void LoginReward(User u)
        {
            List<JsonObject> rows = tables.Rows("LoginReward_C");
            int days = rows.Count == 0 ? 0 : rows.Max(r => Tables.I(r, "reward_day_id"));
            if (days <= 0)
            {
                return;
            }
            int day = (u.LoginDays - 1) % days + 1;
            foreach (JsonObject row in rows.Where(r => Tables.I(r, "reward_day_id") == day))
            {
                int title = Tables.I(row, "reward_title"), desc = Tables.I(row, "reward_desc");
                if (Tables.I(row, "diamond") > 0)
                {
                    AddReward(u, "diamond:" + Tables.I(row, "diamond"), title, desc);
                }
                if (Tables.I(row, "coin") > 0)
                {
                    AddReward(u, "coin:" + Tables.I(row, "coin"), title, desc);
                }
                if (Int(Tables.S(row, "pet").Split(',')[0]) > 0)
                {
                    AddReward(u, "pet:" + Tables.S(row, "pet"), title, desc);
                }
                if (Int(Tables.S(row, "item").Split(',')[0]) > 0)
                {
                    AddReward(u, "item:" + Tables.S(row, "item"), title, desc);
                }
                u.Ponta += Tables.I(row, "ponta");
            }
        }

        // ---- friends

        JsonObject SearchFriend(User u, List<string> a)
        {
            User f = users.FirstOrDefault(x => x != u && string.Equals(x.Account, Arg(a, 0), StringComparison.OrdinalIgnoreCase));
            if (f == null)
            {
                return Message(5009);
            }
            JsonObject r = Ok();
            r["friend_list"] = FriendJson(f);
            return r;
        }

        JsonObject AddFriend(User u, List<string> a)
        {
            User f = Find(Int(Arg(a, 0)));
            if (f == null || f == u)
            {
                return Message(5009);
            }
            if (u.Friends.Contains(f.Id))
            {
                return Message(5008);
            }
            if (u.Friends.Count >= 50)
            {
                return Message(5011);
            }
            if (!f.Invites.Contains(u.Id))
            {
                f.Invites.Add(u.Id);
            }
            JsonObject r = Ok();
            r["message"] = "5006";
            return r;
        }

        JsonObject AgreeFriend(User u, List<string> a)
        {
            User f = Find(Int(Arg(a, 0)));
            if (f == null || !u.Invites.Contains(f.Id))
            {
                return Message(5009);
            }
            if (u.Friends.Count >= 50 || f.Friends.Count >= 50)
            {
                return Message(5011);
            }
            u.Invites.Remove(f.Id);
            f.Invites.Remove(u.Id);
            u.Friends.Add(f.Id);
            f.Friends.Add(u.Id);
            return Sync(u, "friends");
        }

        /// <summary>
        /// Turns down an invite from that player, or ends the friendship with them.
        /// </summary>
        JsonObject DisagreeFriend(User u, List<string> a)
        {
            int id = Int(Arg(a, 0));
            u.Invites.Remove(id);
            if (u.Friends.Remove(id))
            {
                Find(id).Friends.Remove(u.Id);
            }
            return Ok();
        }

        // ---- shop, items, pets

        JsonObject StoreBuy(User u, List<string> a)
        {
            JsonObject row = tables.Row("Store_C", "commodity_id", Int(Arg(a, 0)));
            if (row == null)
            {
                return Error("ERROR_0003");
            }
            bool diamond = Tables.I(row, "commodity_sell_type") == 1;
            string goods = Tables.S(row, "commodity_goods_num");
            if (goods.Contains(',') && Item(u, Int(goods.Split(',')[0])) == null && u.Items.Count >= u.ItemBag)
            {
                return Message(5014);
            }
            JsonObject refused = Pay(u, diamond, Tables.I(row, "commodity_sell_price"));
            if (refused != null)
            {
                return refused;
            }
            switch (Tables.I(row, "commodity_type"))
            {
                case 1:
                    u.Coin += Int(goods);
                    break;
                case 2:
                    u.Energy += Int(goods);
                    break;
                default:
                    string[] part = goods.Split(',');
                    AddItem(u, Int(part[0]), part.Length > 1 ? Int(part[1]) : 1);
                    break;
            }
            return Sync(u, "info items");
        }

        /// <summary>
        /// Item effects by the table's CastEffect: 5 doubles exp for an hour, 6 fills the energy; battle items act in the client.
        /// </summary>
        JsonObject UseItem(User u, List<string> a)
        {
            UserItem item = u.Items.FirstOrDefault(x => x.Id == Int(Arg(a, 0)));
            if (item == null)
            {
                return Error("ERROR_0003");
            }
            int effect = Tables.I(tables.Row("Item_C", "ID", item.ItemId), "CastEffect");
            if (effect == 5)
            {
                DateTime now = Now;
                bool active = u.BuffEnd[0] > now;
                u.BuffStart[0] = active ? u.BuffStart[0] : now;
                u.BuffEnd[0] = (active ? u.BuffEnd[0] : now).AddHours(1);
            }
            else if (effect == 6)
            {
                u.Energy = Math.Max(u.Energy, u.MaxEnergy);
                u.RecoveryTime = Now;
            }
            Consume(u, item, 1);
            return Sync(u, "info items");
        }

        JsonObject SellItem(User u, List<string> a)
        {
            UserItem item = u.Items.FirstOrDefault(x => x.Id == Int(Arg(a, 0)));
            int count = a.Count > 1 ? Int(a[1]) : 1;
            if (item == null || count <= 0)
            {
                return Error("ERROR_0003");
            }
            if (item.Num < count)
            {
                return Message(5012);
            }
            u.Coin += Tables.I(tables.Row("Item_C", "ID", item.ItemId), "SellValue") * count;
            Consume(u, item, count);
            return Sync(u, "info items");
        }

        /// <summary>
        /// Charges the DrawCard_C row and draws its number of pets, each rarity weighted by star_1..star_5.
        /// </summary>
        JsonObject DrawCard(User u, List<string> a)
        {
            JsonObject row = tables.Row("DrawCard_C", "draw_card_id", Int(Arg(a, 0)));
            if (row == null)
            {
                return Error("ERROR_0003");
            }
            int num = Math.Max(1, Tables.I(row, "draw_card_num"));
            if (u.Pets.Count + num > u.PetBag)
            {
                return Message(5013);
            }
            JsonObject refused = Pay(u, Tables.S(row, "draw_card_pay_type") == "diamond", Tables.I(row, "draw_card_pay"));
            if (refused != null)
            {
                return refused;
            }
            List<JsonObject> pets = tables.Rows("Pet_C");
            JsonArray result = new JsonArray();
            for (int n = 0; n < num; n++)
            {
                int[] weights = new int[5];
                for (int rare = 1; rare <= 5; rare++)
                {
                    weights[rare - 1] = pets.Any(r => Tables.I(r, "PetRare") == rare) ? Tables.I(row, "star_" + rare) : 0;
                }
                int pick = Pick(weights);
                List<JsonObject> pool = pick < 0 ? pets : pets.Where(r => Tables.I(r, "PetRare") == pick + 1).ToList();
                UserPet pet = AddPet(u, Tables.I(pool[random.Next(pool.Count)], "ID"), 1);
                result.Add(new JsonObject { ["user_pet_id"] = pet.Id, ["pet_id"] = pet.PetId });
            }
            JsonObject r = Sync(u, "info pets");
            r["draw_card_result"] = result;
            return r;
        }

        JsonObject SetParty(User u, List<string> a)
        {
            int no = Int(Arg(a, 0)), leader = Int(Arg(a, 1));
            JsonNode seats = Apostrophes(Arg(a, 2));
            int[] s = new int[4];
            for (int i = 0; i < 4; i++)
            {
                s[i] = Tables.I(seats, "user_party_member_seat" + (i + 1));
            }
            if (s.Concat(new[] { leader }).Any(id => id != 0 && Pet(u, id) == null))
            {
                return Error("ERROR_0003");
            }
            Party party = u.Parties.FirstOrDefault(x => x.No == no);
            if (party == null)
            {
                party = new Party { Id = nextParty++, No = no, Type = u.Parties.Count == 0 ? 2 : 1 };
                u.Parties.Add(party);
            }
            party.Seats = s;
            if (leader != 0)
            {
                party.Master = leader;
            }
            return Sync(u, "party");
        }

        JsonObject SellPet(User u, List<string> a)
        {
            UserPet pet = Pet(u, Int(Arg(a, 0)));
            if (pet == null)
            {
                return Error("ERROR_0003");
            }
            if (InParty(u, pet.Id))
            {
                return Error("ERROR_0004");
            }
            u.Coin += Tables.I(Rare(pet), "SellPrice") + pet.Lv * 10;
            RemovePet(u, pet);
            return Sync(u, "info pets");
        }

        /// <summary>
        /// Feeds pet B to pet A at the cost and exp the client predicts; a copy of the same pet also raises A's enhancement.
        /// One time in ten it is a great success with half as much exp again.
        /// </summary>
        JsonObject Strengthen(User u, List<string> a)
        {
            UserPet pa = Pet(u, Int(Arg(a, 0))), pb = Pet(u, Int(Arg(a, 1)));
            if (pa == null || pb == null || pa == pb)
            {
                return Error("ERROR_0003");
            }
            if (InParty(u, pb.Id))
            {
                return Error("ERROR_0004");
            }
            int cost = Tables.I(Rare(pa), "EnhancePrice") * pa.Lv + Tables.I(Rare(pb), "RarePrice") * pb.Lv;
            if (u.Coin < cost)
            {
                return Message(5004);
            }
            u.Coin -= cost;
            int gain = (int)Math.Round(Tables.I(Rare(pb), "EnhancExp") + pb.Exp * 0.1f);
            if (Tables.I(PetRow(pa), "PetKind") == Tables.I(PetRow(pb), "PetKind"))
            {
                gain = (int)Math.Round(gain * 1.5f);
            }
            int great = random.Next(10) == 0 ? 1 : 0;
            if (great == 1)
            {
                gain = (int)Math.Round(gain * 1.5f);
            }
            if (pa.PetId == pb.PetId && pa.Enhanced < 4)
            {
                pa.Enhanced++;
            }
            GainPetExp(pa, gain);
            RemovePet(u, pb);
            JsonObject r = Sync(u, "info pets");
            r["great_success"] = great;
            return r;
        }

        // ---- rewards and collection book

        JsonObject GetReward(User u, List<string> a)
        {
            JsonNode ids = Apostrophes(Arg(a, 0));
            IEnumerable<JsonNode> list = ids is JsonArray ? ids.AsArray() : ids is JsonObject ? ids.AsObject().Select(kv => kv.Value) : new[] { ids };
            foreach (JsonNode id in list.Take(10))
            {
                Reward reward = u.Rewards.FirstOrDefault(x => id != null && x.Id == Int(id.ToString()));
                if (reward != null)
                {
                    Credit(u, reward.Detail);
                    u.Rewards.Remove(reward);
                    goneRewards.Add(reward);
                }
            }
            return Sync(u, "info pets items rewards");
        }

        /// <summary>
        /// A page pays its reward once, when every pet it shows has been owned.
        /// </summary>
        JsonObject AddCollectBook(User u, List<string> a)
        {
            int page = Int(Arg(a, 0));
            JsonObject row = tables.Row("CollectBook_C", "collection_book_id", page);
            if (row == null)
            {
                return Error("ERROR_0003");
            }
            bool complete = Enumerable.Range(1, 6).Select(i => Tables.I(row, "collection_pet_id_" + i)).All(id => id == 0 || u.Species.Contains(id));
            if (!complete || u.Pages.Contains(page))
            {
                return Error("ERROR_0005");
            }
            u.Pages.Add(page);
            Credit(u, Tables.S(row, "collection_book_reward"));
            return Sync(u, "info pets items book");
        }

        // ---- missions

        JsonObject CheckEnergy(User u, List<string> a)
        {
            JsonObject stage = tables.Row("Points_C", "ID", Int(Arg(a, 0)));
            if (stage == null)
            {
                return Error("ERROR_0003");
            }
            int cost = Tables.I(stage, "EnergyCost");
            if (u.Energy < cost)
            {
                return Message(5003);
            }
            u.Energy -= cost;
            return Sync(u, "info");
        }

        /// <summary>
        /// Arguments: mission id, "1" win or "2" loss, extra exp rate (percent), friend id.
        /// A win records the mission and pays the stage's exp and coins (doubled by a running buff), level-up rewards and a
        /// treasure from its Award_C group; the main party's pets get the stage's pet exp, a tenth of it on a loss.
        /// </summary>
        JsonObject CheckReward(User u, List<string> a)
        {
            int mission = Int(Arg(a, 0));
            JsonObject stage = tables.Row("Points_C", "ID", mission);
            if (stage == null)
            {
                return Error("ERROR_0003");
            }
            bool win = Arg(a, 1) == "1";
            int petExp = Tables.I(stage, "AwardPetEXP");
            int gain = win ? petExp + (int)Math.Round(Int(Arg(a, 2)) / 100f * Tables.I(stage, "ExtraExp")) : (int)Math.Round(petExp * 0.1f);
            Party party = u.Parties.FirstOrDefault(x => x.Type == 2);
            if (party != null)
            {
                foreach (int id in party.Seats.Distinct())
                {
                    UserPet pet = Pet(u, id);
                    if (pet != null)
                    {
                        GainPetExp(pet, gain);
                    }
                }
            }
            JsonObject award = null;
            if (win)
            {
                u.Missions.Add(mission);
                DateTime now = Now;
                u.Coin += Tables.I(stage, "AwardGold") * (u.BuffEnd[1] > now ? 2 : 1);
                int level = u.Level;
                u.Exp += Tables.I(stage, "AwardEXP") * (u.BuffEnd[0] > now ? 2 : 1);
                u.Level = UserLevel(u.Exp);
                for (int lv = level + 1; lv <= u.Level; lv++)
                {
                    JsonObject row = tables.Row("LV_C", "lv", lv);
                    CreditAward(u, Tables.I(row, "Type"), Tables.I(row, "Value"));
                }
                List<JsonObject> group = tables.Rows("Award_C").Where(r => Tables.I(r, "ID") == Tables.I(stage, "RamAward")).ToList();
                int pick = Pick(group.Select(r => Tables.I(r, "Award_Rate")).ToArray());
                if (pick >= 0)
                {
                    int type = Tables.I(group[pick], "Type"), value = Tables.I(group[pick], "Award_Value");
                    CreditAward(u, type, value);
                    award = new JsonObject { ["Type"] = type, ["Award_Value"] = value };
                }
            }
            JsonObject r = Sync(u, "info pets items missions");
            if (award != null)
            {
                r["user_award"] = award;
            }
            return r;
        }

        /// <summary>
        /// Five tickets buy one spin of the wheel (main type, sub type): the normal ticket for main type 0, the special one
        /// otherwise (tickets are the ItemType 3 rows in id order). The prize is one of the wheel's eight rows.
        /// </summary>
        JsonObject Roulette(User u, List<string> a)
        {
            int main = Int(Arg(a, 0)), sub = Int(Arg(a, 1));
            List<JsonObject> rows = tables.Rows("PontaRoulette_C").Where(r => Tables.I(r, "RouletteType") == main && Tables.I(r, "RouletteType2") == sub).Take(8).ToList();
            List<int> tickets = tables.Rows("Item_C").Where(r => Tables.I(r, "ItemType") == 3).Select(r => Tables.I(r, "ID")).OrderBy(id => id).ToList();
            if (rows.Count == 0 || tickets.Count == 0)
            {
                return Error("ERROR_0003");
            }
            UserItem ticket = Item(u, tickets[main == 0 ? 0 : tickets.Count - 1]);
            if (ticket == null || ticket.Num < 5)
            {
                return Message(5012);
            }
            Consume(u, ticket, 5);
            JsonObject prize = rows[random.Next(rows.Count)];
            string[] detail = Tables.S(prize, "RewardDetial").Split(',');
            int first = Int(detail[0]), count = detail.Length > 1 ? Int(detail[1]) : 1;
            switch (Tables.I(prize, "RewardType"))
            {
                case 1: u.DiamondFree += first; break;
                case 2: u.Coin += first; break;
                case 4: AddItem(u, first, count); break;
                case 5: u.Ponta += first; break;
                case 6:
                    for (int i = 0; i < count; i++)
                    {
                        AddPet(u, first, 1);
                    }
                    break;
            }
            if (main == 0)
            {
                u.NormalFirst = 0;
            }
            else
            {
                u.SpecialFirst = 0;
            }
            JsonObject r = Sync(u, "info pets items");
            r["ponta_reward"] = Tables.I(prize, "ID");
            return r;
        }

        // ---- state helpers

        User Find(int id)
        {
            return users.FirstOrDefault(x => x.Id == id);
        }

        static UserPet Pet(User u, int id)
        {
            return u.Pets.FirstOrDefault(x => x.Id == id);
        }

        static UserItem Item(User u, int itemId)
        {
            return u.Items.FirstOrDefault(x => x.ItemId == itemId);
        }

        JsonObject PetRow(UserPet pet)
        {
            return tables.Row("Pet_C", "ID", pet.PetId);
        }

        JsonObject Rare(UserPet pet)
        {
            return tables.Row("PetRare_C", "PetRare", Tables.I(PetRow(pet), "PetRare"));
        }

        static bool InParty(User u, int petId)
        {
            return u.Parties.Any(x => x.Master == petId || x.Seats.Contains(petId));
        }

        UserPet AddPet(User u, int petId, int level)
        {
            UserPet pet = new UserPet { Id = nextPet++, PetId = petId };
            pet.Exp = Tables.I(tables.Row("LV_C", "lv", level), "rare" + Tables.I(PetRow(pet), "PetRare"));
            pet.Lv = PetLevel(pet);
            u.Pets.Add(pet);
            u.Species.Add(petId);
            return pet;
        }

        void RemovePet(User u, UserPet pet)
        {
            u.Pets.Remove(pet);
            gonePets.Add(pet);
        }

        void AddItem(User u, int itemId, int count)
        {
            UserItem item = Item(u, itemId);
            if (item == null)
            {
                item = new UserItem { Id = nextItem++, ItemId = itemId };
                u.Items.Add(item);
            }
            item.Num += count;
        }

        void Consume(User u, UserItem item, int count)
        {
            item.Num -= count;
            if (item.Num <= 0)
            {
                item.Num = 0;
                u.Items.Remove(item);
                goneItems.Add(item);
            }
        }

        void AddReward(User u, string detail, int title, int desc, string friendName = "")
        {
            string[] kinds = { "diamond", "coin", "pet", "item" };
            u.Rewards.Add(new Reward
            {
                Id = nextReward++,
                Type = System.Array.IndexOf(kinds, detail.Split(':')[0]) + 1,
                Title = title,
                Source = title,
                Desc = desc,
                FriendName = friendName,
                Detail = detail,
                Date = Time(Now)
            });
        }

        /// <summary>
        /// Pays a reward text as the client reads it: "diamond:N", "coin:N", "pet:id,N" or "item:id,N".
        /// </summary>
        void Credit(User u, string detail)
        {
            string[] kind = detail.Split(':');
            string[] part = kind.Length > 1 ? kind[1].Split(',') : new[] { "0" };
            int first = Int(part[0]), count = part.Length > 1 ? Int(part[1]) : 1;
            switch (kind[0])
            {
                case "diamond": u.DiamondFree += first; break;
                case "coin": u.Coin += first; break;
                case "pet":
                    for (int i = 0; i < count; i++)
                    {
                        AddPet(u, first, 1);
                    }
                    break;
                case "item": AddItem(u, first, count); break;
            }
        }

        /// <summary>
        /// An award as Award_C and LV_C type it: 1 diamonds, 2 coins, 3 the pet of that id, 4 one item of that id.
        /// </summary>
        void CreditAward(User u, int type, int value)
        {
            switch (type)
            {
                case 1: u.DiamondFree += value; break;
                case 2: u.Coin += value; break;
                case 3: AddPet(u, value, 1); break;
                case 4: AddItem(u, value, 1); break;
            }
        }

        /// <summary>
        /// Takes the price in coins or in diamonds (free ones first); null when paid, else the reply that refuses.
        /// </summary>
        static JsonObject Pay(User u, bool diamond, int price)
        {
            if (diamond)
            {
                if (u.Diamond + u.DiamondFree < price)
                {
                    return Message(5001);
                }
                int free = Math.Min(u.DiamondFree, price);
                u.DiamondFree -= free;
                u.Diamond -= price - free;
            }
            else
            {
                if (u.Coin < price)
                {
                    return Message(5004);
                }
                u.Coin -= price;
            }
            return null;
        }

        /// <summary>
        /// One energy point comes back every energy_base seconds up to the maximum; a full bar restarts the clock.
        /// </summary>
        static void Regen(User u)
        {
            DateTime now = Now;
            if (u.Energy < u.MaxEnergy)
            {
                int points = (int)((now - u.RecoveryTime).TotalSeconds / u.EnergyBase);
                u.Energy = Math.Min(u.MaxEnergy, u.Energy + points);
                u.RecoveryTime = u.RecoveryTime.AddSeconds(points * u.EnergyBase);
            }
            if (u.Energy >= u.MaxEnergy)
            {
                u.RecoveryTime = now;
            }
        }

        void GainPetExp(UserPet pet, int exp)
        {
            pet.Exp += exp;
            pet.Lv = PetLevel(pet);
        }

        /// <summary>
        /// The level the client's GameFormula.GetPetBasicEXPValue finds: the last LV_C row reached, stopping at the rarity's
        /// MaxLevel plus five a step of enhancement.
        /// </summary>
        int PetLevel(UserPet pet)
        {
            int rare = Tables.I(PetRow(pet), "PetRare");
            int max = Tables.I(tables.Row("PetRare_C", "PetRare", rare), "MaxLevel") + pet.Enhanced * 5;
            int level = 1;
            for (JsonObject row; (row = tables.Row("LV_C", "lv", level + 1)) != null; level++)
            {
                if (level + 1 >= max)
                {
                    return level + 1;
                }
                if (pet.Exp < Tables.I(row, "rare" + rare))
                {
                    break;
                }
            }
            return level;
        }

        /// <summary>
        /// The last LV_C row whose Player exp has been reached, as GameFormula.GetUserBasicEXPValue finds it.
        /// </summary>
        int UserLevel(int exp)
        {
            int level = 1;
            for (JsonObject row; (row = tables.Row("LV_C", "lv", level + 1)) != null && exp >= Tables.I(row, "Player"); level++)
            {
            }
            return level;
        }

        /// <summary>
        /// Index picked with the given weights, or -1 when they are all zero.
        /// </summary>
        int Pick(int[] weights)
        {
            int total = weights.Sum();
            if (total <= 0)
            {
                return -1;
            }
            int roll = random.Next(total);
            for (int i = 0; ; i++)
            {
                roll -= weights[i];
                if (roll < 0)
                {
                    return i;
                }
            }
        }

        string Code(string alphabet, int length)
        {
            return new string(Enumerable.Range(0, length).Select(i => alphabet[random.Next(alphabet.Length)]).ToArray());
        }

        // ---- replies

        static JsonObject Ok()
        {
            return new JsonObject { ["result_id"] = 1 };
        }

        static JsonObject Message(int id)
        {
            return new JsonObject { ["result_id"] = 0, ["message"] = id.ToString() };
        }

        static JsonObject Error(string code)
        {
            return new JsonObject { ["result_id"] = 0, ["error"] = code };
        }

        /// <summary>
        /// A success carrying the named parts of the player's data, in the fields SyncUserData reads.
        /// </summary>
        JsonObject Sync(User u, string parts)
        {
            JsonObject r = Ok();
            foreach (string part in parts.Split(' '))
            {
                switch (part)
                {
                    case "info":
                        r["user_info"] = InfoJson(u);
                        break;
                    case "party":
                        r["user_party"] = Arr(u.Parties.Select(x => new JsonObject
                        {
                            ["user_party_id"] = x.Id,
                            ["user_party_no"] = x.No,
                            ["user_party_master_id"] = x.Master,
                            ["user_party_type"] = x.Type,
                            ["user_party_member_seat1"] = x.Seats[0],
                            ["user_party_member_seat2"] = x.Seats[1],
                            ["user_party_member_seat3"] = x.Seats[2],
                            ["user_party_member_seat4"] = x.Seats[3]
                        }));
                        break;
                    case "pets":
                        r["user_pet"] = Arr(u.Pets.Select(x => PetJson(x, 1)).Concat(gonePets.Select(x => PetJson(x, 2))));
                        r["user_pet_list"] = Arr(u.Species.Select(id => new JsonObject { ["pet_id"] = id }));
                        break;
                    case "items":
                        r["user_item"] = Arr(u.Items.Concat(goneItems).Select(x => new JsonObject
                        {
                            ["user_item_id"] = x.Id,
                            ["item_id"] = x.ItemId,
                            ["user_item_num"] = x.Num
                        }));
                        break;
                    case "rewards":
                        r["user_reward_box"] = Arr(u.Rewards.Select(x => RewardJson(x, 1)).Concat(goneRewards.Select(x => RewardJson(x, 2))));
                        break;
                    case "book":
                        r["user_collection_book"] = Arr(u.Pages.Select(id => new JsonObject { ["collection_book_id"] = id }));
                        r["user_pet_list"] = Arr(u.Species.Select(id => new JsonObject { ["pet_id"] = id }));
                        break;
                    case "friends":
                        r["user_friend_list"] = Arr(u.Friends.Select(id => FriendJson(Find(id))));
                        break;
                    case "invites":
                        r["user_friend_list_wait_agree"] = Arr(u.Invites.Select(id => FriendJson(Find(id))));
                        break;
                    case "helpers":
                        r["friend_list"] = Arr(users.Where(x => x != u && !u.Friends.Contains(x.Id)).Take(10).Select(FriendJson));
                        break;
                    case "posts":
                        r["member_post"] = Arr(posts.Where(x => x.Start <= Now && Now <= x.End).Select(x => new JsonObject
                        {
                            ["post_id"] = x.Id,
                            ["post_title"] = x.Title,
                            ["post_content"] = x.Content,
                            ["start_time"] = Time(x.Start),
                            ["end_time"] = Time(x.End)
                        }));
                        break;
                    case "missions":
                        r["user_mission_complete_list_all"] = Arr(u.Missions.Select(id => new JsonObject { ["mission_id"] = id }));
                        break;
                }
            }
            return r;
        }

        static JsonObject InfoJson(User u)
        {
            JsonObject info = new JsonObject
            {
                ["user_id"] = u.Id,
                ["user_account"] = u.Account,
                ["user_password"] = u.Password,
                ["user_authkey"] = u.Authkey,
                ["user_name"] = u.Name,
                ["user_invite_no"] = u.Account,
                ["user_level"] = u.Level,
                ["user_experience"] = u.Exp,
                ["user_max_energy"] = u.MaxEnergy,
                ["user_energy_addition"] = 0,
                ["user_coin"] = u.Coin,
                ["user_diamond"] = u.Diamond,
                ["user_diamond_free"] = u.DiamondFree,
                ["user_item_bag"] = u.ItemBag,
                ["user_item_bag_buy"] = 0,
                ["user_item_bag_used"] = u.Items.Count,
                ["user_pet_bag"] = u.PetBag,
                ["user_pet_bag_buy"] = 0,
                ["user_pet_bag_used"] = u.Pets.Count,
                ["energy_base"] = u.EnergyBase,
                ["user_energy_recovery_time"] = Time(u.RecoveryTime),
                // The client measures buff time left from this moment, so it is the server's time of the reply.
                ["user_last_login_time"] = Time(Now),
                ["user_energy"] = u.Energy
            };
            for (int i = 0; i < BuffNames.Length; i++)
            {
                info["user_" + BuffNames[i] + "_add_start_time"] = Time(u.BuffStart[i]);
                info["user_" + BuffNames[i] + "_add_end_time"] = Time(u.BuffEnd[i]);
            }
            // Nothing in this stand-in starts the roulette's lucky time.
            info["ponta_lucky_start"] = Time(default(DateTime));
            info["ponta_lucky_end"] = Time(default(DateTime));
            info["ponta_roulette_normal_first"] = u.NormalFirst;
            info["ponta_roulette_special_first"] = u.SpecialFirst;
            info["user_continuous_login_num"] = u.LoginDays;
            info["user_ponta_id"] = u.PontaId;
            info["user_ponta"] = u.Ponta;
            info["over20"] = u.Over20;
            return info;
        }

        static JsonObject PetJson(UserPet pet, int existence)
        {
            return new JsonObject
            {
                ["user_pet_id"] = pet.Id,
                ["pet_id"] = pet.PetId,
                ["user_pet_lv"] = pet.Lv,
                ["user_pet_enhanced"] = pet.Enhanced,
                ["user_pet_exp"] = pet.Exp,
                ["user_pet_existence"] = existence
            };
        }

        static JsonObject RewardJson(Reward x, int existence)
        {
            return new JsonObject
            {
                ["user_reward_id"] = x.Id,
                ["user_reward_type"] = x.Type,
                ["user_reward_title"] = x.Title,
                ["user_reward_friend_name"] = x.FriendName,
                ["user_reward_source"] = x.Source,
                ["user_reward_desc"] = x.Desc,
                ["user_reward_detial"] = x.Detail,
                ["user_reward_get_date"] = x.Date,
                ["user_reward_existence"] = existence
            };
        }

        static JsonObject FriendJson(User f)
        {
            Party party = f.Parties.FirstOrDefault(x => x.Type == 2);
            UserPet leader = party == null ? null : Pet(f, party.Master);
            return new JsonObject
            {
                ["friend_user_id"] = f.Id,
                ["friend_user_name"] = f.Name,
                ["friend_user_level"] = f.Level,
                ["friend_last_login_time"] = Time(f.LastLogin),
                ["friend_master_pet_id"] = leader == null ? 0 : leader.PetId,
                ["friend_master_level"] = leader == null ? 0 : leader.Lv,
                ["friend_mission_id"] = f.Missions.Count == 0 ? 0 : f.Missions.Max
            };
        }

        static JsonArray Arr(IEnumerable<JsonNode> nodes)
        {
            return new JsonArray(nodes.ToArray());
        }

        static string Time(DateTime t)
        {
            return t == default(DateTime) ? "0000-00-00 00:00:00" : t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// JSON text sent by Utility.ToApostrophesJSON, with apostrophes standing for its quotes.
        /// </summary>
        static JsonNode Apostrophes(string text)
        {
            return JsonNode.Parse(text.Replace('\'', '"'));
        }

        static string Arg(List<string> p, int i)
        {
            return i < p.Count ? p[i] : string.Empty;
        }

        static int Int(string s)
        {
            double d;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
        }
    }
}
