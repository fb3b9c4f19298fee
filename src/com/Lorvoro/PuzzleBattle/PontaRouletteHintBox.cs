/*
 * Shows a hint box in one of two modes by toggling two child roots. ShowNormalHint activates
 * NormalRoot and hides SpecialRoot, ShowSpecailHint does the reverse, and Hide deactivates the
 * whole box.
 */
using UnityEngine;

using UnityEngine;

namespace com.Lorvoro.PuzzleBattle
{
    /// <summary>
    /// 转盘提示框
    /// </summary>
    public class PontaRouletteHintBox : MonoBehaviour
    {
        /// <summary>
        /// 普通显示
        /// </summary>
        public GameObject NormalRoot;
        /// <summary>
        /// 特别显示
        /// </summary>
        public GameObject SpecialRoot;
		
        public void Hide()
        {
            NGUITools.SetActive(gameObject, false);
        }

        /// <summary>
        /// 普通消息
        /// </summary>
        public void ShowNormalHint()
        {
            // Both roots must be assigned; if either is missing the call changes nothing, not even
            // the box's own visibility.
            if (NormalRoot == null || SpecialRoot == null)
                return;

            NGUITools.SetActive(gameObject, true);
            NGUITools.SetActive(NormalRoot, true);
            NGUITools.SetActive(SpecialRoot, false);
        }

        /// <summary>
        /// 特殊消息
        /// </summary>
        public void ShowSpecailHint()
        {
            if (NormalRoot == null || SpecialRoot == null)
                return;

            NGUITools.SetActive(gameObject, true);
            NGUITools.SetActive(NormalRoot, false);
            NGUITools.SetActive(SpecialRoot, true);
        }
    }
}
