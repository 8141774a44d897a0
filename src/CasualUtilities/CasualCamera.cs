namespace CasualUtilities
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Controls the camera position by providing utilities like: Shaking, Zooming, ..etc
    /// </summary>
    [ExecuteInEditMode]
    public class CasualCamera : MonoBehaviour
    {
        /// <summary>
        /// The m main camera script.
        /// </summary>
        private static CasualCamera m_mainCameraScript;

        /// <summary>
        /// The m_v3 initial position.
        /// </summary>
        private Vector3 m_v3InitialPosition;

        /// <summary>
        /// The m_v3 before shake position.
        /// </summary>
        public Vector3 m_v3BeforeShakePosition;

        /// <summary>
        /// The m_f shake timer.
        /// </summary>
        private float m_fShakeTimer;

        // Zooming ////////////////////////////
        /// <summary>
        /// The m_f initial zoom.
        /// </summary>
        private float m_fInitialZoom;

        /// <summary>
        /// The m_f zoom from.
        /// </summary>
        private float m_fZoomFrom;

        /// <summary>
        /// The m_f zoom to.
        /// </summary>
        private float m_fZoomTo;

        /// <summary>
        /// The m_f zooming start time.
        /// </summary>
        private float m_fZoomingStartTime;

        /// <summary>
        /// The m_b is zooming.
        /// </summary>
        private bool m_bIsZooming;

        // Moving ////////////////////////////
        /// <summary>
        /// The m_b is moving.
        /// </summary>
        private bool m_bIsMoving;

        /// <summary>
        /// The m_v3 moving from.
        /// </summary>
        private Vector3 m_v3MovingFrom;

        /// <summary>
        /// The m_v3 moving to.
        /// </summary>
        private Vector3 m_v3MovingTo;

        /// <summary>
        /// The m_f moving start time.
        /// </summary>
        private float m_fMovingStartTime;

        /// <summary>
        /// The m_v3 last update position.
        /// </summary>
        private Vector3 m_v3LastUpdatePosition;

        /// <summary>
        /// The m_v3 last initial position.
        /// </summary>
        private Vector3 m_v3LastInitialPosition;

        // Cutscene ////////////////////////

        /// <summary>
        /// The m_is cutscene camera.
        /// </summary>
        public bool m_isCutsceneCamera;

        /// <summary>
        /// The m_keypoints parent.
        /// </summary>
        [HideInInspector]
        public Transform m_keypointsParent;

        /// <summary>
        /// The m_cutscene key points.
        /// </summary>
        [HideInInspector]
        public List<CutsceneKeyPoint> m_cutsceneKeyPoints;

        /// <summary>
        /// The m_n cutscene ptr.
        /// </summary>
        private int m_nCutscenePtr;

        // Main event delegates declarations //////////////////

        /// <summary>
        /// The p_x delta.
        /// </summary>
        /// <param name="p_xDelta">
        /// The p_x delta.
        /// </param>
        /// <param name="p_yDelta">
        /// The p_y delta.
        /// </param>
        public delegate void CameraMovedHandler(float p_xDelta, float p_yDelta);

        /// <summary>
        /// The camera returned to initial zoom handler.
        /// </summary>
        public delegate void CameraReturnedToInitialZoomHandler();

        /// <summary>
        /// The camera changed initial position handler.
        /// </summary>
        /// <param name="p_newPosition">
        /// The p_new position.
        /// </param>
        public delegate void CameraChangedInitialPositionHandler(Vector3 p_newPosition);

        /// <summary>
        /// Occurs when camera moved.
        /// </summary>
        public event CameraMovedHandler CameraMoved;

        /// <summary>
        /// Occurs when on initial zoom restored.
        /// </summary>
        public event CameraReturnedToInitialZoomHandler OnInitialZoomRestored;

        /// <summary>
        /// Occurs when camera changed initial position.
        /// </summary>
        public event CameraChangedInitialPositionHandler CameraChangedInitialPosition;

        // Properties //////////////////////////////
        /// <summary>
        /// Gets the camera of this component.
        /// </summary>
        public static CasualCamera main
        {
            get
            {
                if (m_mainCameraScript == null)
                {
                    m_mainCameraScript = Camera.main.GetComponent<CasualCamera>();
                    if (m_mainCameraScript == null)
                    {
                        m_mainCameraScript = Camera.main.gameObject.AddComponent<CasualCamera>();
                    }
                }

                return m_mainCameraScript;
            }
        }

        /// <summary>
        /// Gets or sets the initial position.
        /// </summary>
        public Vector3 InitialPosition
        {
            get
            {
                return this.m_v3InitialPosition;
            }

            set
            {
                this.m_v3InitialPosition = value;

                // Fire Event
                if (this.CameraChangedInitialPosition != null)
                {
                    this.CameraChangedInitialPosition(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the parallax anchor.
        /// </summary>
        public Vector3 ParallaxAnchor { get; set; }

        /// <summary>
        ///   Is camera shaking now?
        /// </summary>
        public bool IsShaking { get; private set; }

        /// <summary>
        /// The update camera events.
        /// </summary>
        private void UpdateCameraEvents()
        {
            // OnInizialZoomReturned event/////////////
            if (!this.IsAtInitialZoom())
            {
                this.m_wasAtInitialZoom = false;
            }
            else
            {
                if (!this.m_wasAtInitialZoom)
                {
                    this.m_wasAtInitialZoom = true;

                    // Fire Event
                    if (this.OnInitialZoomRestored != null)
                    {
                        this.OnInitialZoomRestored();
                    }
                }
            }

            // CameraMoved event/////////////
            var xDelta = this.m_v3LastUpdatePosition.x - this.transform.position.x;
            var yDelta = this.m_v3LastUpdatePosition.y - this.transform.position.y;
            if (xDelta != 0 || yDelta != 0)
            {
                // Fire event
                if (this.CameraMoved != null)
                {
                    this.CameraMoved(xDelta, yDelta);
                }

                this.m_v3LastUpdatePosition = this.transform.position;
            }
        }

        /// <summary>
        /// The create and attach cutscene key point.
        /// </summary>
        /// <param name="p_postion">
        /// The p_postion.
        /// </param>
        public void CreateAndAttachCutsceneKeyPoint(Vector3 p_postion)
        {
            var newKeyPoint = new GameObject();
            newKeyPoint.transform.position = p_postion;
            var keyPoint = newKeyPoint.AddComponent<CutsceneKeyPoint>();
            keyPoint.Camera = this;
            keyPoint.IndexInKeypointsList = this.m_cutsceneKeyPoints.Count;
            this.m_cutsceneKeyPoints.Add(keyPoint);
        }

        /// <summary>
        /// The remove cutscene key point.
        /// </summary>
        /// <param name="p_index">
        /// The p_index.
        /// </param>
        public void RemoveCutsceneKeyPoint(int p_index)
        {
            var kp = this.m_cutsceneKeyPoints[p_index];
            this.m_cutsceneKeyPoints.RemoveAt(p_index);
            DestroyImmediate(kp.gameObject);
        }

        /// <summary>
        /// The update cutscene.
        /// </summary>
        private void UpdateCutscene()
        {
            if (!this.m_bIsMoving)
            {
                if (this.m_nCutscenePtr < this.m_cutsceneKeyPoints.Count)
                {
                    this.MoveTo(this.m_cutsceneKeyPoints[this.m_nCutscenePtr].transform.position);
                    this.m_nCutscenePtr++;
                }
            }
        }

        /// <summary>
        /// The awake.
        /// </summary>
        private void Awake()
        {
            if (this.m_cutsceneKeyPoints == null)
            {
                this.m_cutsceneKeyPoints = new List<CutsceneKeyPoint>();
            }
        }

        /// <summary>
        /// The start.
        /// </summary>
        private void Start()
        {
            this.InitialPosition = this.transform.position;
            this.ParallaxAnchor = this.InitialPosition;
            this.m_fInitialZoom = this.camera.orthographicSize;
            this.m_v3LastUpdatePosition = this.transform.position;
            this.m_v3BeforeShakePosition = this.transform.position;
        }

        /// <summary>
        /// The update.
        /// </summary>
        private void Update()
        {
            this.UpdateCameraEvents();
            this.UpdateShake();
            this.UpdateZoom();
            this.UpdatePosition();

            if (this.m_isCutsceneCamera)
            {
                this.UpdateCutscene();
            }
        }

        /// <summary>
        /// Whether this instance is at initial zoom.
        /// </summary>
        /// <returns>
        /// Whether we are at initial zoom
        /// </returns>
        public bool IsAtInitialZoom()
        {
            return this.camera.orthographicSize == this.m_fInitialZoom;
        }

        /// <summary>
        /// Whether this instance is at initial position.
        /// </summary>
        /// <returns>
        /// Whether we are at initial position
        /// </returns>
        public bool IsAtInitialPosition()
        {
            return this.transform.position == this.InitialPosition;
        }

        /// <summary>
        /// Shakes the camera with the given shake limit.
        /// </summary>
        /// <param name="p_fShakeLimit">
        /// The shake limit
        /// </param>
        public void Shake(float p_fShakeLimit)
        {
            // Don't start new shaking if there is another one in-progress or the camera is moving
            if (!this.m_bIsMoving && this.m_fShakeTimer == 0)
            {
                this.m_fShakeTimer = p_fShakeLimit;
                this.m_v3BeforeShakePosition = this.transform.position;
                this.IsShaking = true;
            }
        }
       
        /// <summary>
        /// Shakes the camera.
        /// </summary>
        public void Shake()
        {
            this.Shake(this.m_fShakeLimit);
        }

        /// <summary>
        /// Stops shaking the camera.
        /// </summary>
        public void StopShake()
        {
            this.m_fShakeTimer = 0f;
            this.transform.position = this.m_v3BeforeShakePosition;
            this.IsShaking = false;
        }

        /// <summary>
        /// Increases the current zoom with the given value.
        /// 
        /// Where the allowed values are between:
        ///     [Off.Min, Off.Max]
        /// </summary>
        /// <param name="p_fValue">
        /// The value to increase the zoom with
        /// </param>
        public void ZoomIn(float p_fValue)
        {
            this.m_fZoomTo = this.camera.orthographicSize - p_fValue;
            this.m_fZoomFrom = this.camera.orthographicSize;
            this.m_fZoomingStartTime = Time.time;
            this.m_bIsZooming = true;
        }

        /// <summary>
        /// Descreases the current zoom of the camera by the given value.
        /// 
        /// Where the allowed values are between:
        ///     [Off.Min, Off.Max]
        /// </summary>
        /// <param name="p_fValue">
        /// The value to descrease the zoom with
        /// </param>
        public void ZoomOut(float p_fValue)
        {
            this.m_fZoomTo = this.camera.orthographicSize + p_fValue;
            this.m_fZoomFrom = this.camera.orthographicSize;
            this.m_fZoomingStartTime = Time.time;
            this.m_bIsZooming = true;
        }

        /// <summary>
        /// Moves the camera to the given position.
        /// </summary>
        /// <param name="p_position">
        /// The position to move to
        /// </param>
        public void MoveTo(Vector3 p_position)
        {
            this.m_v3MovingTo = p_position;
            this.m_v3MovingTo.z = this.transform.position.z;
            this.m_v3MovingFrom = this.transform.position;
            this.m_fMovingStartTime = Time.time;
            this.m_bIsMoving = true;
        }

        /// <summary>
        /// Zooms the camera back to its initial zoom.
        /// </summary>
        public void RestoreZoom()
        {
            if (this.camera.orthographicSize > this.m_fInitialZoom)
            {
                this.ZoomIn(this.camera.orthographicSize - this.m_fInitialZoom);
            }
            else
            {
                this.ZoomOut(this.m_fInitialZoom - this.camera.orthographicSize);
            }
        }

        /// <summary>
        /// Restores the position.
        /// </summary>
        public void RestorePosition()
        {
            this.MoveTo(this.InitialPosition);
        }

        /// <summary>
        /// Updates the camera shake.
        /// </summary>
        public void UpdateShake()
        {
            if (this.m_bIsMoving)
            {
                this.m_fShakeTimer = 0f;
            }

            if (this.m_fShakeTimer > 0)
            {
                this.transform.position = this.m_v3BeforeShakePosition;
                this.m_fShakeTimer -= Time.deltaTime;
                this.m_fShakeTimer = Mathf.Max(this.m_fShakeTimer, 0f); 
                var shakeDegree = 0.0174532925f * (this.m_fShakeLimit - (this.m_fShakeTimer * this.m_fShakePerSeconds * 360));
                var shakeX = Mathf.Sin(shakeDegree) * this.m_fShakeAmplitude;
                var shakeY = Mathf.Cos(shakeDegree) * this.m_fShakeAmplitude;

                this.transform.position = new Vector3(
                    this.transform.position.x + shakeX, this.transform.position.y + shakeY, this.transform.position.z);
            }
            else
            {
                if (this.IsShaking)
                {
                    this.StopShake();
                }
            }
        }

        /// <summary>
        /// Updates the camera zooming.
        /// </summary>
        public void UpdateZoom()
        {
            if (this.m_bIsZooming)
            {
                this.camera.orthographicSize = Mathf.Lerp(
                    this.m_fZoomFrom, this.m_fZoomTo, this.m_zoomCurve.Evaluate(Time.time - this.m_fZoomingStartTime));
                if (Time.time - this.m_fZoomingStartTime >= this.m_zoomCurve.keys[this.m_zoomCurve.keys.Length - 1].time)
                {
                    this.m_bIsZooming = false;
                }
            }
        }

        /// <summary>
        /// Updates the camera movement.
        /// </summary>
        public void UpdatePosition()
        {
            if (this.m_bIsMoving)
            {
                this.transform.position = Vector3.Lerp(
                    this.m_v3MovingFrom, this.m_v3MovingTo, this.m_moveCurve.Evaluate(Time.time - this.m_fMovingStartTime));
                if (Time.time - this.m_fMovingStartTime >= this.m_moveCurve.keys[this.m_moveCurve.keys.Length - 1].time)
                {
                    this.m_bIsMoving = false;
                    this.transform.position = this.m_v3MovingTo; // force exact position
                }
            }
        }

        /// <summary>
        /// Returns the main camera of the currently active scene.
        /// </summary>
        /// <returns>
        /// Component of the main camera object
        /// </returns>
        [System.Obsolete("Use \"main\" property instead")]
        public static CasualCamera Main()
        {
            return main;
        }

        #region Custom curves
        /// <summary>
        /// The m_off zoom.
        /// </summary>
        public float m_fShakeLimit = 0.2f;

        /// <summary>
        /// The m_off shake amplitude.
        /// </summary>
        public float m_fShakeAmplitude = 15f;

        /// <summary>
        /// The m_off shake per seconds.
        /// </summary>
        public float m_fShakePerSeconds = 10f;

        /// <summary>
        /// The m_zoom curve.
        /// </summary>
        public AnimationCurve m_zoomCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

        /// <summary>
        /// The m_move curve.
        /// </summary>
        public AnimationCurve m_moveCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        #endregion

        /// <summary>
        /// The m_was at initial zoom.
        /// </summary>
        private bool m_wasAtInitialZoom = true;
    }
}
