/*
 * The view for the animal info popup. In Awake it creates a ContextAnimalInfoHUD bound to itself
 * and attaches it. SetViewData fills that context with the pet and layout values and then arranges
 * the sell, level-up and set-leader buttons. The context also uses the button references after a
 * successful set-leader call.
 */
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
	public class ViewAnimalInfoHUD : ViewBase
	{
		public ContextAnimalInfoHUD Context;

		public Transform SellButton;
		public Transform LevelUpButton;
		public Transform SetLeaderButton;

		protected override void Awake()
		{
			base.Awake();
			Context = new ContextAnimalInfoHUD(this);
			SetContext(Context);
		}

		protected override void Start()
		{
			base.Start();
		}

		/// <summary>
		/// Expects _data as [0] int pet ID, [1] bool in party, [2] int ButtonFlag and [3] bool
		/// leader; a shorter array or other types throw. SetPetInfo runs first, so the pet fields
		/// are set before the layout is chosen.
		/// </summary>
		public override void SetViewData(object[] _data)
		{
			Debug.Log("SetViewData");
			if (Context!=null)
			{
				Context.SetPetInfo((int)_data[0],(bool)_data[1]);
				Context.ButtonFlag = (int)_data[2] ; 
				Context.PetIsLeader = (bool)_data[3];
				// 0 hides set-leader; 1 keeps only sell, moved to (0, -305); 2 hides sell and, for
				// the leader, moves level-up to that slot and hides set-leader; 3 hides all three.
				// Other values change nothing, and no case shows a hidden button again.
				switch (Context.ButtonFlag)
				{
				case 0:
					if(SetLeaderButton != null) 
					{ 
						NGUITools.SetActive(SetLeaderButton.gameObject, false); 
					}
					break;
				case 1:
					if(SellButton != null)
					{
						SellButton.localPosition = new Vector3(0.0f,-305.0f,1.0f);
					}
					if(LevelUpButton != null) 
					{ 
						NGUITools.SetActive(LevelUpButton.gameObject, false);
					}
					if(SetLeaderButton != null) 
					{ 
						NGUITools.SetActive(SetLeaderButton.gameObject, false);
					}
					break;
				case 2:
					if(LevelUpButton != null && Context.PetIsLeader) 
					{ 
						LevelUpButton.localPosition = new Vector3(0.0f,-305.0f,1.0f);
						if(SetLeaderButton != null)
						{
							NGUITools.SetActive(SetLeaderButton.gameObject, false);
						}
					}
					if(SellButton != null) 
					{ 
						NGUITools.SetActive(SellButton.gameObject, false);
					}
					break;
				case 3:
					if(SellButton != null) 
					{ 
						NGUITools.SetActive(SellButton.gameObject, false);
					}
					if(LevelUpButton != null) 
					{ 
						NGUITools.SetActive(LevelUpButton.gameObject, false);
					}
					if(SetLeaderButton != null) 
					{ 
						NGUITools.SetActive(SetLeaderButton.gameObject, false);
					}
					break;
				}
			}
		}
	}
}
