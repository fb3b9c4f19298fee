/*
 * Sorts a list of Pet in place in one of four orders chosen by PetSortTpye. Each order is also a
 * public comparison that can be used on its own. Every order puts larger values first and breaks
 * ties by UserPetID, so two pets compare as equal only when their UserPetID matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.Lorvoro
{
    public static class PetSortCompare
    {
        /// <summary>
        /// The UserPetID tie-break gives the unstable List.Sort a fixed result as long as IDs are
        /// unique.
        /// </summary>
        public static void Sort(List<Pet> list, PetSortTpye type)
        {
            Debug.Log("Sort");

            switch (type)
            {
                case PetSortTpye.ByRare:
                    list.Sort(CompareByRare);
                    break;
                case PetSortTpye.ByAtk:
                    list.Sort(CompareByAtk);
                    break;
                case PetSortTpye.ByLevel:
                    list.Sort(CompareByLevel);
                    break;
                case PetSortTpye.ByTime:
                    list.Sort(CompareByTime);
                    break;
                // Any other value leaves the list in its current order.
                default:
                    break;
            }
        }

        /// <summary>
        /// Higher UserPetID comes first: IDs 5, 9 and 2 sort to 9, 5, 2.
        /// </summary>
        public static int CompareByTime(Pet a, Pet b)
        {
            if (a.UserPetID > b.UserPetID)
            {
                return -1;
            }
            else if (a.UserPetID == b.UserPetID)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Higher Rare comes first, then lower UserPetID: (Rare 3, ID 7), (Rare 5, ID 4) and (Rare
        /// 3, ID 2) sort to (5, 4), (3, 2), (3, 7).
        /// </summary>
        public static int CompareByRare(Pet a, Pet b)
        {
            if (a.Rare > b.Rare)
            {
                return -1;
            }
            else if (a.Rare == b.Rare)
            {
                if (a.UserPetID < b.UserPetID)
                {
                    return -1;
                }
                else if (a.UserPetID > b.UserPetID)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Same scheme as CompareByRare, applied to AttackPower.
        /// </summary>
        public static int CompareByAtk(Pet a, Pet b)
        {
            if (a.AttackPower > b.AttackPower)
            {
                return -1;
            }
            else if (a.AttackPower == b.AttackPower)
            {
                if (a.UserPetID < b.UserPetID)
                {
                    return -1;
                }
                else if (a.UserPetID > b.UserPetID)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Same scheme, applied to Level: among pets of equal level, the lower UserPetID comes
        /// first.
        /// </summary>
        public static int CompareByLevel(Pet a, Pet b)
        {
            if (a.Level > b.Level)
            {
                return -1;
            }
            else if (a.Level == b.Level)
            {
                if (a.UserPetID < b.UserPetID)
                {
                    return -1;
                }
                else if (a.UserPetID > b.UserPetID)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 1;
            }
        }
    }
}
