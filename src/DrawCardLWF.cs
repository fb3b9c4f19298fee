/*
 * Plays an LWF animation whose movie data and texture come from the "lwf_diamand" asset bundle,
 * keyed by this GameObject's name. Play installs the loaders and then calls Load. Once loading
 * finishes, load_callback hooks "End_Of_Frame", and each firing invokes the _EndCallBack
 * subscribers.
 */
using System;
using UnityEngine;
using LWF;

// DrawCard LWF 腳本
public class DrawCardLWF : LWFObject
{
	
	public event Action _EndCallBack;
	public void Play(){
		
		setLoader();
		
		//load_callback
		Load(name, null, "", 0, 1, 0, null, null, true, false, null, load_callback);
	}
	
	private void load_callback(LWFObject lwfobject)
	{
		lwfobject.AddEventHandler("End_Of_Frame", end_of_frame_callback, null);
	}
	
	private void end_of_frame_callback (LWF.Movie movie, LWF.Button button) {
		
		if(_EndCallBack != null)
			_EndCallBack();
	}
	
	private void setLoader()
	{
		LWFObject.SetLoader(
			(string name) => {      
	        
	        // Both loaders ignore their name argument and use this.name, so an object named X
	        // reads asset X and texture X_texture.
	        TextAsset data = AssetBundleManager.Instance.GetAssetBundleMainAsset("lwf_diamand", this.name, typeof(TextAsset)) 
			as TextAsset; 
	
	        if(data == null)    
			{
				return null;
			}
	
	        return data.bytes;
		},

		(string name) => {
			Texture2D texture2D = 
				AssetBundleManager.Instance.GetAssetBundleMainAsset("lwf_diamand", this.name + "_texture", typeof(Texture2D)) 
				as Texture2D;
			
	        if(texture2D == null)
	        {
				return null;
	        }
	        
	        return texture2D;
		},
		
		null);	
	}
}
