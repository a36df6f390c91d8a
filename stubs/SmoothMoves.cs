// Replacement of the SmoothMoves bone animation plug-in: clips are named, played and fire their user triggers.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
    public class UserTriggerEvent
    {
    }

    public class BoneAnimation : MonoBehaviour
    {
        public string DefaultClip;
        public Color mMeshColor = Color.white;

        private List<Action<UserTriggerEvent>> m_delegates = new List<Action<UserTriggerEvent>>();
        private List<string> m_triggerClips = new List<string>();
        private List<float> m_triggerDelays = new List<float>();

        public void RegisterUserTriggerDelegate(Action<UserTriggerEvent> handler)
        {
            m_delegates.Add(handler);
        }

        public void AddUserTrigger(string clip, float delay)
        {
            m_triggerClips.Add(clip);
            m_triggerDelays.Add(delay);
        }

        public void Play()
        {
            Play(DefaultClip);
        }

        /// <summary>
        /// This only logs and fires the triggers added for the clip. SmoothMoves actually animates
        /// the clip's bones.
        /// </summary>
        public void Play(string clip)
        {
            Debug.Log("anim: " + gameObject.name + " " + clip);
            StopAllCoroutines();
            for (int i = 0; i < m_triggerClips.Count; i++)
            {
                if (m_triggerClips[i] == clip)
                {
                    StartCoroutine(FireTrigger(m_triggerDelays[i]));
                }
            }
        }

        /// <summary>
        /// This only logs, whereas SmoothMoves really hides or shows the bone.
        /// </summary>
        public void HideBone(string bone, bool hide)
        {
            Debug.Log("bone: " + gameObject.name + " " + bone + (hide ? " hidden" : " shown"));
        }

        private IEnumerator FireTrigger(float delay)
        {
            yield return new WaitForSeconds(delay);
            foreach (Action<UserTriggerEvent> handler in m_delegates.ToArray())
            {
                handler(new UserTriggerEvent());
            }
        }
    }
}
