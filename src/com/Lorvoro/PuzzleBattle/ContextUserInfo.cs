/*
 * Holds a user's name, level, EXP, experience, reward count and invite count as six Property
 * objects on a Context subclass. Each value is exposed twice: as the Property object itself and as
 * a plain accessor. The accessor's get and set call GetValue and SetValue on that same object, so
 * both routes read and write one shared value.
 */
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
    public class ContextUserInfo : Context
    {
        /// <summary>
        /// These fields are readonly and created when the context is built, so each Property getter
        /// returns the same instance for the context's whole lifetime.
        /// </summary>
        private readonly Property<string> _privateNameProperty = new Property<string>();
        private readonly Property<int> _privateLevelProperty = new Property<int>();
        private readonly Property<float> _privateEXPProperty = new Property<float>();
        private readonly Property<int> _privateExperienceProperty = new Property<int>();
        private readonly Property<int> _privateRewardNumberProperty = new Property<int>();
        private readonly Property<int> _privateInviteNumberProperty = new Property<int>();

        /// <summary>
        /// Returns the backing object rather than the string, for callers that need the Property
        /// itself instead of its value.
        /// </summary>
        public Property<string> nameProperty { get { return this._privateNameProperty; } }
        public string name
        {
            get
            {
                return this.nameProperty.GetValue();
            }
            set
            {
                this.nameProperty.SetValue(value);
            }
        }

        public Property<int> levelProperty { get { return this._privateLevelProperty; } }
        public int level
        {
            get
            {
                return this.levelProperty.GetValue();
            }
            set
            {
                this.levelProperty.SetValue(value);
            }
        }

        public Property<float> EXPProperty { get { return this._privateEXPProperty; } }
        /// <summary>
        /// EXP is a float kept in its own Property, separate from the int experience below, so
        /// setting one never updates the other.
        /// </summary>
        public float EXP
        {
            get
            {
                return this.EXPProperty.GetValue();
            }
            set
            {
                this.EXPProperty.SetValue(value);
            }
        }
        public Property<int> experienceProperty { get { return this._privateExperienceProperty; } }
        public int experience
        {
            get
            {
                return this.experienceProperty.GetValue();
            }
            set
            {
                this.experienceProperty.SetValue(value);
            }
        }
        public Property<int> RewardNumberProperty { get { return this._privateRewardNumberProperty; } }
        /// <summary>
        /// The setter passes the value straight to SetValue with no check of its own, so any int,
        /// negative included, is stored as given.
        /// </summary>
        public int RewardNumber
        {
            get
            {
                return this.RewardNumberProperty.GetValue();
            }
            set
            {
                this.RewardNumberProperty.SetValue(value);
            }
        }

        public Property<int> InviteNumberProperty { get { return this._privateInviteNumberProperty; } }
        public int InviteNumber
        {
            get
            {
                return this.InviteNumberProperty.GetValue();
            }
            set
            {
                this.InviteNumberProperty.SetValue(value);
            }
        }

    }
}
