/*
 * The banner overlay view. SetViewData picks the open or level-up sprite, adds the caller's finish
 * callback from _data[1] and starts a coroutine that shows Anim half a second later. A separate
 * "AnimFinish" command lets a click close the overlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace com.Lorvoro.PuzzleBattle
{
	public class ViewRouletteOpenHUD : ViewBase 
	{
		public ContextRouletteOpenHUD Context;

		public GameObject Anim;

		//------事件------//

		// Use this for initialization
		void Awake () 
		{
			Context = new ContextRouletteOpenHUD(this);
			this.SetContext(Context);
		}

		public override void SetViewData(object[] _data)
		{
			Debug.Log("SetViewData:" + _data.ToString());

			string SetValue = _data[0].ToString();

			if(this.Context != null)
			{
				switch(SetValue)
			    {
					case "AnimFinish":
			            Context.AnimFinish = true;
			        	break;

					case "RouletteOpen":
						Context.AnimSprite = "map_word_open";
						// _data[1] must be a System.Action; the cast throws for any other type.
						Context._OnFinish += (System.Action)_data[1];
						StartCoroutine(StartAnim());
						break;

					case "RouletteLevelUp":
						Context.AnimSprite = "map_word_levelup";
						Context._OnFinish += (System.Action)_data[1];
						StartCoroutine(StartAnim());
						break;
			    }
			}
		}

		public override void OnActive(bool isActive)
		{
			Debug.Log("OnActive:" + isActive);	
		}

		IEnumerator StartAnim()
		{
			// Waits half a second before activating Anim. If Anim is unset, nothing is shown, but
			// the commands still update the context.
			yield return new WaitForSeconds(0.5f);
			if(Anim != null)
			{
				Anim.SetActive(true);
			}
		}
	}
}
