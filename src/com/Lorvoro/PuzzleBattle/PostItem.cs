/*
 * Holds one post entry's new flag, title and start time in EZData Property wrappers, each read and
 * written through a plain property. It also keeps a plain ID field and a click event that passes
 * the item to subscribers.
 */
using System;
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
    public class PostItem : Context
    {
        /// <summary>
        /// This is a plain field, so assigning it bypasses the wrappers and their SetValue.
        /// </summary>
        public int ID;
        readonly Property<bool> _privatePostIsNewProperty = new Property<bool>();

        public Property<bool> PostIsNewProperty { get { return _privatePostIsNewProperty; } }

        public bool  PostIsNew
        {
            get { return PostIsNewProperty.GetValue(); }
            set { PostIsNewProperty.SetValue(value); }
        }

    	readonly Property<string> _privatePostTitleProperty = new Property<string>();

        public Property<string> PostTitleProperty { get { return _privatePostTitleProperty; } }

        public string  PostTitle
        {
            get { return PostTitleProperty.GetValue(); }
            set { PostTitleProperty.SetValue(value); }
        }

    	/// <summary>
    	/// The start time is kept as a ready-made string. No parsing or date handling happens here,
    	/// so any formatting or ordering is up to whoever sets it.
    	/// </summary>
    	readonly Property<string> _privatePostStartTimeProperty = new Property<string>();

        public Property<string> PostStartTimeProperty { get { return _privatePostStartTimeProperty; } }

        public string  PostStartTime
        {
            get { return PostStartTimeProperty.GetValue(); }
            set { PostStartTimeProperty.SetValue(value); }
        }

        /// <summary>
        /// Subscribers receive this item, and a handler attached twice runs twice.
        /// </summary>
        public event Action<PostItem> _OnClick;
        public void OnClick()
        {
            if(_OnClick != null)
            { _OnClick(this); }
        }
    }
}
