// Stand-in for the SmoothMoves bone animation player: keeps its bones and logs what it is asked to play or hide.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
    public class BoneSource
    {
        public string boneName;
    }

    public class BoneAnimation : MonoBehaviour
    {
        public BoneSource[] mBoneSource = new BoneSource[0];
        public string[] mBoneTransformPaths = new string[0];

        public void Play(string clipName)
        {
            Debug.Log("BoneAnimation " + name + ": play " + clipName);
        }

        public void HideBone(string boneName, bool hide)
        {
            Debug.Log("BoneAnimation " + name + ": " + (hide ? "hide " : "show ") + boneName);
        }
    }
}
