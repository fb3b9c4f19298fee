/*
 * Holds one reward entry: an icon texture, a count and three text values. Each is kept in an
 * EZData Property wrapper with a plain property that reads and writes through it. The class also
 * has a plain ID field and a click event that passes the item to subscribers.
 */
using System;
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
    public class RewardItem : Context
    {
        /// <summary>
        /// This is a plain field, so assigning it does not pass through any wrapper.
        /// </summary>
        public int ID;
        /// <summary>
        /// Texture2D is a reference type, so the wrapper holds the same texture object the caller
        /// passed in. This class does not load or destroy it.
        /// </summary>
        readonly Property<Texture2D> _privateRewardIconProperty = new Property<Texture2D>();

        public Property<Texture2D> RewardIconProperty { get { return _privateRewardIconProperty; } }

        public Texture2D  RewardIcon
        {
            get { return RewardIconProperty.GetValue(); }
            set { RewardIconProperty.SetValue(value); }
        }
        /// <summary>
        /// There is no range check, so zero or negative counts are stored exactly as given.
        /// </summary>
        readonly Property<int> _privateRewardNumberProperty = new Property<int>();

        public Property<int> RewardNumberProperty { get { return _privateRewardNumberProperty; } }

        public int  RewardNumber
        {
            get { return RewardNumberProperty.GetValue(); }
            set { RewardNumberProperty.SetValue(value); }
        }
        readonly Property<string> _privateRewardTitleProperty = new Property<string>();

        public Property<string> RewardTitleProperty { get { return _privateRewardTitleProperty; } }

        public string  RewardTitle
        {
            get { return RewardTitleProperty.GetValue(); }
            set { RewardTitleProperty.SetValue(value); }
        }
        readonly Property<string> _privateRewardSourceProperty = new Property<string>();

        public Property<string> RewardSourceProperty { get { return _privateRewardSourceProperty; } }

        public string  RewardSource
        {
            get { return RewardSourceProperty.GetValue(); }
            set { RewardSourceProperty.SetValue(value); }
        }
        readonly Property<string> _privateRewardDescProperty = new Property<string>();

        public Property<string> RewardDescProperty { get { return _privateRewardDescProperty; } }

        public string  RewardDesc
        {
            get { return RewardDescProperty.GetValue(); }
            set { RewardDescProperty.SetValue(value); }
        }

        /// <summary>
        /// Each subscriber receives this item, so one handler can serve every reward in a list.
        /// </summary>
        public event Action<RewardItem> _OnClick;
        /// <summary>
        /// Does nothing with no subscribers. Otherwise handlers run in subscription order, and an
        /// exception in one skips the rest.
        /// </summary>
        public void OnClick()
        {
            if(_OnClick != null)
            { _OnClick(this); }
        }
    }
}
