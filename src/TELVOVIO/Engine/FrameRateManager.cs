/*
 * Keeps a rolling average of the instantaneous frame rate over the last _iTrackFPSCount frames.
 * Whenever that average drops below 45, it lowers Application.targetFrameRate to 30. _minFPS is
 * never raised again afterwards, so the 30 cap stays for the object's lifetime. OnUpdate runs
 * every frame when autoUpdate is set, or it can be called by other code.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVOVIO.Engine
{
    public class FrameRateManager : Singleton<FrameRateManager>
    {
        [Range(-1, 120)]
        public int targetFrameRate = 60;
        public int _minFPS;
        public List<float> _lastFPSList = new List<float>();
        public float averageFPS;

        public int _iTrackFPSCount = 5;

        public bool autoUpdate;

        private void Start()
        {
            _minFPS = targetFrameRate;
            Application.targetFrameRate = _minFPS;
        }

        public void OnUpdate()
        {
            // Each sample is 1/deltaTime; a 0.02 s frame counts as 50 fps.
            _lastFPSList.Add(1.0f / Time.deltaTime);
            if (_lastFPSList.Count > _iTrackFPSCount)
            {
                _lastFPSList.RemoveAt(0);
            }
            averageFPS = 0;
            foreach (float fps in _lastFPSList)
            {
                averageFPS += fps;
            }
            averageFPS /= _lastFPSList.Count;
            // With five samples of 50, 50, 40, 40 and 40 fps, the average is 44, so the target
            // drops to 30.
            if (averageFPS < 45)
            {
                _minFPS = 30;
                Application.targetFrameRate = _minFPS;
            }
            else
            {
                Application.targetFrameRate = _minFPS;
            }
        }

        private void Update()
        {
            if (autoUpdate)
            {
                OnUpdate();
            }
        }
    }
}
