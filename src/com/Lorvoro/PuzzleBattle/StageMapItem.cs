/*
 * Describes one point on a stage map as EZData-backed values: atlas, ID, position, texture name,
 * display flags and a collection of StageMemberItem entries. Each value is kept in a readonly
 * Property or Collection created with the instance, and the plain C# property beside it forwards
 * to that object. PointType, PrePoint and PreLevel are ordinary fields outside that scheme. Clicks
 * reach listeners through OnClick, which raises _OnClick with this item as the argument.
 */
using EZData;
using UnityEngine;

namespace com.Lorvoro.PuzzleBattle
{
    public class StageMapItem : Context
    {
        /// <summary>
        /// These three are plain fields with no Property wrapper, so setting them does not pass
        /// through SetValue the way the Datas region members do.
        /// </summary>
        public byte PointType;
        public ushort PrePoint;
        public byte PreLevel;

        public StageMapItem()
        {
        }

        #region Events

        /// <summary>
        /// Subscribers receive the clicked StageMapItem itself, so one handler can serve many map
        /// points and tell them apart, for example by ID.
        /// </summary>
        public event System.Action<StageMapItem> _OnClick;

        #endregion

        #region Datas

        /// <summary>
        /// Holds a UIAtlas reference rather than a copy, so the property shares the atlas object
        /// with whoever assigned it.
        /// </summary>
        private readonly EZData.Property<UIAtlas> _privateHUDAtlasProperty = new EZData.Property<UIAtlas>();
        public EZData.Property<UIAtlas> HUDAtlasProperty
        {
            get { return _privateHUDAtlasProperty; }
        }

        public UIAtlas HUDAtlas
        {
            set
            {
                this.HUDAtlasProperty.SetValue(value);
            }
            get
            {
                return this.HUDAtlasProperty.GetValue();
            }
        }
	
        private readonly EZData.Property<int> _privateIDProperty = new EZData.Property<int>();
        public EZData.Property<int> IDProperty
        {
            get { return _privateIDProperty; }
        }

        public int ID
        {
            set
            {
                this.IDProperty.SetValue(value);
            }
            get
            {
                return this.IDProperty.GetValue();
            }
        }
	
        private readonly EZData.Property<UnityEngine.Vector3> _privatepositionProperty = new EZData.Property<UnityEngine.Vector3>();
        public EZData.Property<UnityEngine.Vector3> positionProperty
        {
            get { return _privatepositionProperty; }
        }

        /// <summary>
        /// Vector3 is a struct, so the getter returns a copy; to move the point, read the value,
        /// change it, and assign the whole vector back, since a field of the returned copy cannot
        /// be assigned in place.
        /// </summary>
        public UnityEngine.Vector3 position
        {
            set
            {
                this.positionProperty.SetValue(value);
            }
            get
            {
                return this.positionProperty.GetValue();
            }
        }
	
        private readonly EZData.Property<string> _privatePointTextureNameProperty = new EZData.Property<string>();
        public EZData.Property<string> PointTextureNameProperty
        {
            get { return _privatePointTextureNameProperty; }
        }

        public string PointTextureName
        {
            set
            {
                this.PointTextureNameProperty.SetValue(value);
            }
            get
            {
                return this.PointTextureNameProperty.GetValue();
            }
        }
	
        private readonly EZData.Property<bool> _privateDisplayPointNumberProperty = new EZData.Property<bool>();
        public EZData.Property<bool> DisplayPointNumberProperty
        {
            get { return _privateDisplayPointNumberProperty; }
        }

        public bool DisplayPointNumber
        {
            set
            {
                this.DisplayPointNumberProperty.SetValue(value);
            }
            get
            {
                return this.DisplayPointNumberProperty.GetValue();
            }
        }
	
        /// <summary>
        /// Unlike the Property members, the list is exposed only as a readonly Collection with no
        /// setter, so entries are changed by editing this one Collection instance, never by
        /// replacing it.
        /// </summary>
        private readonly EZData.Collection<StageMemberItem> _privateMemberList = new EZData.Collection<StageMemberItem>(true);
        public EZData.Collection<StageMemberItem> MemberList
        {
            get { return _privateMemberList; }
        }
	
        private readonly EZData.Property<bool> _privateIsLastPointProperty = new EZData.Property<bool>();
        public EZData.Property<bool> IsLastPointProperty
        {
            get { return _privateIsLastPointProperty; }
        }

        public bool IsLastPoint
        {
            set
            {
                this.IsLastPointProperty.SetValue(value);
            }
            get
            {
                return this.IsLastPointProperty.GetValue();
            }
        }
	
        private readonly EZData.Property<bool> _privateIsViewProperty = new EZData.Property<bool>();
        public EZData.Property<bool> IsViewProperty
        {
            get { return _privateIsViewProperty; }
        }

        public bool IsView
        {
            set
            {
                this.IsViewProperty.SetValue(value);
            }
            get
            {
                return this.IsViewProperty.GetValue();
            }
        }
	
        private readonly EZData.Property<bool> _privateViewLeafProperty = new EZData.Property<bool>();
        public EZData.Property<bool> ViewLeafProperty
        {
            get { return _privateViewLeafProperty; }
        }

        public bool ViewLeaf
        {
            set
            {
                this.ViewLeafProperty.SetValue(value);
            }
            get
            {
                return this.ViewLeafProperty.GetValue();
            }
        }

        #endregion

        /// <summary>
        /// Raises _OnClick with this item; the null check skips the call when no handler has
        /// subscribed, which would otherwise throw a NullReferenceException.
        /// </summary>
        public void OnClick()
        {
            if (_OnClick != null)
            {
                _OnClick(this);
            }
        }
    }
}
