/*
 * Runs a repeating coroutine that sets the public flag to true and then waits WAITSECONDS seconds,
 * forever, so flag becomes true again once per period. Nothing in this class sets it false, so
 * clearing it after use is up to callers. Start and StartTimerCoroutine both stop the stored
 * coroutine before starting a new one, so one component runs only one loop. Awake and
 * OnApplicationPause forward to virtual hooks for derived classes.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace AlviZa
{
	public class TimerCorutine : MonoBehaviour
	{
        private IEnumerator coroutine;
        public bool flag = true;
        public float WAITSECONDS = 600f;

		protected void Awake()
		{
            OnAwake();
        }
		
        // 派生クラスで動作するメソッド
        public virtual void OnAwake()
        {
        }

		// Use this for initialization
		protected void Start()
		{
            StopTimerCoroutine();
            flag = true;
            coroutine = StartTimerFlag();
            StartCoroutine(coroutine);
        }
		
		// Update is called once per frame
		protected void Update()
		{
        }
		
		protected void LateUpdate()
		{
		}
		
		public virtual void OnApplicationPause( bool pause )
		{
			if( pause )
			{
				OnSuspend();
			}
			else
			{
				OnResume();
			}
		}
		public virtual void OnSuspend(){}
		public virtual void OnResume(){}
		
		public virtual void OnApplicationQuit(){}
		public virtual void OnDestroy()
		{
		}
		
		protected void OnDisable(){}
		protected void OnEnable(){}

        public void StartTimerCoroutine()
        {
            StopTimerCoroutine();
            flag = true;
            coroutine = StartTimerFlag();
            StartCoroutine(coroutine);
        }

        public void StopTimerCoroutine()
        {
            // On the first Start nothing has been stored yet, so there is nothing to stop.
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
        }

        public bool getFlag()
        {
            return flag;
        }
        private IEnumerator StartTimerFlag()
        {
            while (true)
            {
                float waitsec = WAITSECONDS;     // 次回定期処理時間
                flag = true;

                dlog(" flag " + flag + " waitsec = " + waitsec);
                // WaitForSeconds runs on scaled time, so a time scale of 0 holds the refresh.
                // WAITSECONDS is read again on each pass, so a change applies from the next wait.
                yield return new WaitForSeconds(waitsec);       // 指定時間待つ(ループするので延々と繰り返す)
            }
        }

        private static void dlog(string msg)
        {
        }
    }
}
