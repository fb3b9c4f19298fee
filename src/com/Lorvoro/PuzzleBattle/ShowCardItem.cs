/*
 * Holds the display data for one drawn card as a set of EZData properties: an ID, a rarity value,
 * a name, an attack value and two name/description pairs for skills. Each value lives inside a
 * Property object that is created once with the instance. The plain C# property beside it only
 * forwards reads and writes to that object, so code may use either the plain value or the Property
 * itself and see the same data. DarwCardCount is the exception: an ordinary field kept outside any
 * Property.
 */
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
    public class ShowCardItem : Context
    {
        /// <summary>
        /// Plain public field: unlike the members in the Datas region it has no Property wrapper,
        /// so assigning it does not go through SetValue.
        /// </summary>
        public int DarwCardCount;

        public ShowCardItem()
        {
        }

        #region Datas

        /// <summary>
        /// Readonly, so the Property object is never replaced; a reference taken from
        /// DrawcardIDProperty stays valid while the value inside it changes.
        /// </summary>
        private readonly EZData.Property<ushort> _privateDrawcardIDProperty = new EZData.Property<ushort>();
        public EZData.Property<ushort> DrawcardIDProperty
        {
            get { return _privateDrawcardIDProperty; }
        }

        /// <summary>
        /// Reads and writes pass through DrawcardIDProperty rather than a backing field, so the
        /// plain property and the Property object always agree.
        /// </summary>
        public ushort DrawcardID
        {
            set
            {
                this.DrawcardIDProperty.SetValue(value);
            }
            get
            {
                return this.DrawcardIDProperty.GetValue();
            }
        }

        private readonly EZData.Property<byte> _privateRareProperty = new EZData.Property<byte>();
        public EZData.Property<byte> RareProperty
        {
            get { return _privateRareProperty; }
        }

        /// <summary>
        /// Stored as a byte, so it holds 0 to 255; assigning from an int needs a cast, and in an
        /// unchecked context (byte)300 becomes 44.
        /// </summary>
        public byte Rare
        {
            set
            {
                this.RareProperty.SetValue(value);
            }
            get
            {
                return this.RareProperty.GetValue();
            }
        }

        private readonly EZData.Property<string> _privateCardNameProperty = new EZData.Property<string>();
        public EZData.Property<string> CardNameProperty
        {
            get { return _privateCardNameProperty; }
        }

        public string CardName
        {
            set
            {
                this.CardNameProperty.SetValue(value);
            }
            get
            {
                return this.CardNameProperty.GetValue();
            }
        }

        private readonly EZData.Property<ushort> _privateDrawcardAttackValueProperty = new EZData.Property<ushort>();
        public EZData.Property<ushort> DrawcardAttackValueProperty
        {
            get { return _privateDrawcardAttackValueProperty; }
        }

        /// <summary>
        /// The ushort range is 0 to 65535, so a negative attack value cannot be stored here.
        /// </summary>
        public ushort DrawcardAttackValue
        {
            set
            {
                this.DrawcardAttackValueProperty.SetValue(value);
            }
            get
            {
                return this.DrawcardAttackValueProperty.GetValue();
            }
        }

        private readonly EZData.Property<string> _privateDrawcardSkillNameProperty = new EZData.Property<string>();
        public EZData.Property<string> DrawcardSkillNameProperty
        {
            get { return _privateDrawcardSkillNameProperty; }
        }

        public string DrawcardSkillName
        {
            set
            {
                this.DrawcardSkillNameProperty.SetValue(value);
            }
            get
            {
                return this.DrawcardSkillNameProperty.GetValue();
            }
        }

        private readonly EZData.Property<string> _privateDrawcardSkillDescProperty = new EZData.Property<string>();
        public EZData.Property<string> DrawcardSkillDescProperty
        {
            get { return _privateDrawcardSkillDescProperty; }
        }

        public string DrawcardSkillDesc
        {
            set
            {
                this.DrawcardSkillDescProperty.SetValue(value);
            }
            get
            {
                return this.DrawcardSkillDescProperty.GetValue();
            }
        }

        /// <summary>
        /// Second skill name/description pair, kept separate from DrawcardSkillName and
        /// DrawcardSkillDesc and set through the same forwarding pattern.
        /// </summary>
        private readonly EZData.Property<string> _privateDrawcardLDSkillNameProperty = new EZData.Property<string>();
        public EZData.Property<string> DrawcardLDSkillNameProperty
        {
            get { return _privateDrawcardLDSkillNameProperty; }
        }

        public string DrawcardLDSkillName
        {
            set
            {
                this.DrawcardLDSkillNameProperty.SetValue(value);
            }
            get
            {
                return this.DrawcardLDSkillNameProperty.GetValue();
            }
        }

        private readonly EZData.Property<string> _privateDrawcardLDSkillDescProperty = new EZData.Property<string>();
        public EZData.Property<string> DrawcardLDSkillDescProperty
        {
            get { return _privateDrawcardLDSkillDescProperty; }
        }

        public string DrawcardLDSkillDesc
        {
            set
            {
                this.DrawcardLDSkillDescProperty.SetValue(value);
            }
            get
            {
                return this.DrawcardLDSkillDescProperty.GetValue();
            }
        }



        #endregion
    }
}
