/*
 * Creates a fresh Ui context on Awake and binds it to the assigned view; ButtonClick loads scene
 * index 1.
 */
using UnityEngine;
using NGUIToMVVM;

namespace PuzzleBattle
{
	public class ViewModel : MonoBehaviour {

		public NguiRootContext View;

		public Ui Context;

		void Awake()
		{
			Context = new Ui();
			View.SetContext(Context);
		}

		public void ButtonClick()
		{
			Debug.Log("ButtonClick");
			Application.LoadLevel(1);
		}
	}
}
