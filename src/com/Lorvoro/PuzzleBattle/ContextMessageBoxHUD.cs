/*
 * Holds the message box's display values as EZData Property fields and relays its three button
 * clicks. ViewMessageBoxHUD creates it in Awake, passing itself as the view. In SetViewData it
 * fills these values and subscribes the caller's handlers to the three events. Each click method
 * then runs its handlers and has the view destroy the box. Each value has two accessors: a getter
 * that hands out the Property object itself, and a plain wrapper that reads or writes through
 * GetValue and SetValue, so both always see the same value.
 */
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle {
	public class ContextMessageBoxHUD : Context
 {
		//MVCのVに当たる情報を持つプロパティ
		public ViewMessageBoxHUD View;
		//VC間で受け渡しを行いたい情報を持つプロパティ
		private readonly Property<string> _privateMessageTextProperty = new Property<string>();
		/// <summary>
		/// The readonly fields keep each backing Property the same object for the context's whole
		/// life, so anything holding one from its getter keeps seeing later values.
		/// </summary>
		private readonly Property<int> _privateMessageTypeProperty = new Property<int>();
		private readonly Property<bool> _privateShowItemProperty = new Property<bool>();
		private readonly Property<string> _privateItemTitleProperty = new Property<string>();
		private readonly Property<string> _privateItemTextProperty = new Property<string>();
		private readonly Property<string> _privateItemIconProperty = new Property<string>();
		private readonly Property<string> _privateDefineLabelTextProperty = new Property<string>();
		private readonly Property<string> _privateCancelLabelTextProperty = new Property<string>();

		/// <summary>
		/// ViewMessageBoxHUD.SetViewData attaches these handlers. Each event stays null when the
		/// caller supplies none, which the click methods check before invoking.
		/// </summary>
		public event System.Action _DefineClick;
		public event System.Action _CancelClick;
		public event System.Action _CloseClick;
	
        //コンストラクタ
        public ContextMessageBoxHUD(ViewMessageBoxHUD view)
 {
            View = view;
        }

        //MessageBoxHUDに渡すテキスト
		public Property<string> MessageTextProperty { get { return _privateMessageTextProperty; } }
        public string MessageText
 {
            get
 {
                return MessageTextProperty.GetValue();
            }
            set
 {
                MessageTextProperty.SetValue(value);
            }
        }

        //MessageBoxHUDになにのType渡すか
		public Property<int> MessageTypeProperty { get { return _privateMessageTypeProperty; } }
        /// <summary>
        /// A type above 2 makes the view close itself on a timer instead of waiting for a button,
        /// as decided in ViewMessageBoxHUD.SetViewData.
        /// </summary>
        public int MessageType
 {
            get
 {
                return MessageTypeProperty.GetValue();
            }
            set
 {
                MessageTypeProperty.SetValue(value);
            }
        }
		public Property<bool> ShowItemProperty { get { return _privateShowItemProperty; } }
		public bool ShowItem
		{
			get
			{
				return ShowItemProperty.GetValue();
			}
			set
			{
				ShowItemProperty.SetValue(value);
			}
		}

		public Property<string> ItemTitleProperty { get { return _privateItemTitleProperty; } }
		public string ItemTitle
		{
			get
			{
				return ItemTitleProperty.GetValue();
			}
			set
			{
				ItemTitleProperty.SetValue(value);
			}
		}

		public Property<string> ItemTextProperty { get { return _privateItemTextProperty; } }
		public string ItemText
		{
			get
			{
				return ItemTextProperty.GetValue();
			}
			set
			{
				ItemTextProperty.SetValue(value);
			}
		}

		public Property<string> ItemIconProperty { get { return _privateItemIconProperty; } }
		public string ItemIcon
		{
			get
			{
				return ItemIconProperty.GetValue();
			}
			set
			{
				ItemIconProperty.SetValue(value);
			}
		}

		public Property<string> DefineLabelTextProperty { get { return _privateDefineLabelTextProperty; } }
		public string DefineLabelText
		{
			get
			{
				return DefineLabelTextProperty.GetValue();
			}
			set
			{
				DefineLabelTextProperty.SetValue(value);
			}
		}

		public Property<string> CancelLabelTextProperty { get { return _privateCancelLabelTextProperty; } }
		public string CancelLabelText
		{
			get
			{
				return CancelLabelTextProperty.GetValue();
			}
			set
			{
				CancelLabelTextProperty.SetValue(value);
			}
		}

        //Defineボタンが押されたら登録されたコマンドを実行して、ウィンドウを閉じる
        public void DefineClick()
 {
            // Handlers run first, then View.Destroy removes the box's GameObject and tells
            // MsgManager it has closed. If a handler throws, Destroy is never reached and the box
            // stays open.
            Debug.Log("DefineClick");
            if (_DefineClick != null) {
				_DefineClick();
			}
            View.Destroy();
        }

        //Cancelボタンが押されたら登録されたコマンドを実行して、ウィンドウを閉じる
        public void CancelClick()
 {
            Debug.Log("CancelClick");
			if (_CancelClick != null) {
				_CancelClick();
			}
			View.Destroy();
        }

		/// <summary>
		/// Same flow as the other two buttons: the close handlers, if any, then View.Destroy.
		/// </summary>
		public void CloseClick()
		{
			Debug.Log("CloseClick");
			if (_CloseClick != null) {
				_CloseClick();
			}
			View.Destroy();
        }

    }
}
