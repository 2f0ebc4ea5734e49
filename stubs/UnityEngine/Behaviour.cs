// Stand-in for Unity's UnityEngine.Behaviour and MonoBehaviour (engine code): enabled state, coroutines, print.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// A new enabled value is reported to Engine; coroutines go through Coroutine, and none starts
    /// on an inactive object.
    /// </summary>
    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => enableSent;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) => Coroutine.Stop(this, routine);
        public void StopAllCoroutines() => Coroutine.StopAll(this);

        public static void print(object message) => Debug.Log(message);
    }
}
