/*
 * Web view plugin base whose methods are all virtual, so a subclass can replace each one. In this
 * class the int-returning methods do nothing and return -1, and the void ones return at once, so
 * callers get -1 wherever no override exists.
 */
using UnityEngine;

public class Plugin_Webview : MonoBehaviour {
	public virtual int _Init()
	{
		return -1;
	}
	public virtual int _CreateInstance(string strHandleName)
	{
		return -1;
	}
	public virtual int _ChangeVisibility(string strHandleName, bool bView)
	{
		return -1;
	}
	public virtual int _ChangeMarginAmounts(string strHandleName, int nLeftMargin, int nTopMargin, int nRightMargin, int nBottomMargin)
	{
		return -1;
	}
	public virtual int _RequestURL(string strHandleName, string strRequestURL)
	{
		return -1;
	}
	public virtual void _CloseHandle(string strHandleName)
	{
		return ;
	}
	public virtual void _CloseAllHandle()
	{
		return ;
	}
	public virtual int _makeTransparentWebViewBackground(string strHandleName)
	{
		return -1;
	}
}
