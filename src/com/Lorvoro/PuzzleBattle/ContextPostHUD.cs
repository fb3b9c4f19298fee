/*
 * Backs the post (notice) screen. It holds a bindable list of post entries built from the player's
 * post list, plus the title, start date and content of the selected post, and an integer flag.
 * ViewPostHUD creates it in Awake and fills the list in Start through UpdateBackpack. Clicking an
 * entry loads that post's details and sets the flag to 1. While the flag is 1, the close action
 * only sets it back to 0, and a later close destroys the screen.
 */
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
	public class ContextPostHUD : Context
	{
		ViewPostHUD View;

		//------初始化------//

		public ContextPostHUD(ViewPostHUD view)
			: base()
		{
			this.View = view;
		}

		//------資料更新區 - 接收------//

		//------資料更新區 - 上傳------//

		//------固定資料------//

		//------動態變數------//

		private readonly Collection<PostItem> _privateBackpack = new Collection<PostItem>(true);
		public Collection<PostItem> Backpack
		{
			get { return this._privateBackpack; }
		}	

		private readonly Property<string> _privatePostTitleProperty = new Property<string>();
		public Property<string> PostTitleProperty
		{
			get { return this._privatePostTitleProperty; }
		}
		
		public string PostTitle
		{
			get
			{
				return this.PostTitleProperty.GetValue();
			}
			set
			{
				this.PostTitleProperty.SetValue(value);
			}
		}

		private readonly Property<string> _privatePostStartTimeProperty = new Property<string>();
		public Property<string> PostStartTimeProperty
		{
			get { return this._privatePostStartTimeProperty; }
		}
		
		public string PostStartTime
		{
			get
			{
				return this.PostStartTimeProperty.GetValue();
			}
			set
			{
				this.PostStartTimeProperty.SetValue(value);
			}
		}

		private readonly Property<string> _privatePostContentProperty = new Property<string>();
		public Property<string> PostContentProperty
		{
			get { return this._privatePostContentProperty; }
		}
		
		public string PostContent
		{
			get
			{
				return this.PostContentProperty.GetValue();
			}
			set
			{
				this.PostContentProperty.SetValue(value);
			}
		}	
		
		/// <summary>
		/// Starts at -1. OnPostItemClick sets it to 1 and CloseClick turns 1 into 0; CloseClick
		/// treats only the value 1 as a post being open.
		/// </summary>
		private readonly Property<int> _privateHUDFlagProperty = new Property<int>(-1);
		public Property<int> HUDFlagProperty
		{
			get { return this._privateHUDFlagProperty; }
		}
		
		public int HUDFlag
		{
			get
			{
				return this.HUDFlagProperty.GetValue();
			}
			set
			{
				this.HUDFlagProperty.SetValue(value);
			}
		}

		//------事件------//
		
		public void CloseClick()
		{
			Debug.Log("CloseClick");

			// Close is ignored while a message box is showing or while another screen is the
			// current UI.
			if(MsgManager.Instance.NotMsgBox == false)  return;

			if(UIManager.Instance._NowUseUI != EnumUI.PostHUD)  return;

			// With a post open (flag 1), the first close only steps back by setting the flag to 0.
			// With the flag at -1 or 0, the same click destroys the screen.
			if(HUDFlag == 1)
			{
				HUDFlag = 0;
				return;
			}

			UIManager.Instance.DestroyUI(EnumUI.PostHUD);
		}

		//------function------//

		public void UpdateBackpack()
		{
			Debug.Log("UpdateBackpack");
			
			// Clearing first makes each call rebuild the list instead of appending duplicates.
			Backpack.Clear();

			foreach (PostData D in DatabaseManager.playerData.PostList)
			{
				PostItem I = new PostItem();
				I.ID = D.post_id;
				I.PostTitle = D.post_title;
				// Dates are shown as year/month/day using the yyyy/MM/dd format.
				I.PostStartTime = (D.start_time).ToString("yyyy/MM/dd");
				// Every entry is marked new, whatever the post data holds.
				I.PostIsNew = true;
				I._OnClick += this.OnPostItemClick;
				Backpack.Add(I);
			}
		}

		public void OnPostItemClick(PostItem item)
		{
			Debug.Log("OnPostItemClick:" + item.ID);
			// If the ID is not found, the previous title, date and content stay on screen, but the
			// flag is still set to 1.
			PostData postData = DatabaseManager.playerData.GetPost(item.ID);
			if(postData != null)
			{
				PostTitle = postData.post_title;
				PostStartTime = (postData.start_time).ToString("yyyy/MM/dd");
				PostContent = postData.post_content;
			}
			HUDFlag = 1;
		}
	}
}
