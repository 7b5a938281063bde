/*
 * Wraps a Unity Camera on a Sprite-derived object, making sure the Camera, GUILayer and
 * AudioListener components exist on awake and then applying the 2D preset. SetDefaultSetting sets
 * the clear flags, culling layer, projection, clip planes, viewport rect and depth for a 2D or 3D
 * target. Field of view and far clip plane can be set at once or animated. Their setters store
 * start and end values in a MoveInfo, and each OnUpdate call advances both animations by one step
 * unless the object is paused or the time scale is zero.
 */
using UnityEngine;

namespace AlviZa
{
    public class GameCamera : Sprite
    {
        /// <summary>
        /// Num counts the modes and is not a mode itself; SetProjectionMode treats every value
        /// except Orthographic as perspective.
        /// </summary>
        public enum ProjectionMode
        {
            Perspective = 0,	// 遠近法
            Orthographic,   // 平行投影
            Num,
        }

        // 描画モード
        public enum TargetMode
        {
            Target3D = 0,
            Target2D,
            /// <summary>
            /// Num counts the modes; SetDefaultSetting matches neither branch for it and changes
            /// nothing.
            /// </summary>
            Num,
        }

        /// <summary>
        /// These are filled in OnAwake, and every setter uses them directly, so the setters need
        /// OnAwake to have run first.
        /// </summary>
        protected Camera f_camera;
        protected GUILayer f_guiLayer;
        protected AudioListener f_audioListener;

        /// <summary>
        /// Animation state for field of view and far plane: sv.x is the start value and ev.x the
        /// end value, and only the x component is used.
        /// </summary>
        protected MoveInfo f_fovmi = new MoveInfo();
        protected MoveInfo f_farmi = new MoveInfo();

        public override void OnAwake()
        {
            // Components are looked up by type name, and any that are missing are added below.
            f_camera = gameObject.GetComponent("Camera") as Camera;
            f_guiLayer = gameObject.GetComponent("GUILayer") as GUILayer;
            f_audioListener = gameObject.GetComponent("AudioListener") as AudioListener;

            if (f_camera == null)
            {
                f_camera = gameObject.AddComponent("Camera") as Camera;
            }
            if (f_guiLayer == null)
            {
                f_guiLayer = gameObject.AddComponent("GUILayer") as GUILayer;
            }
            if (f_audioListener == null)
            {
                f_audioListener = gameObject.AddComponent("AudioListener") as AudioListener;
            }

            // The audio listener stays disabled here, because SetDefaultSetting's parameter
            // defaults to false.
            SetDefaultSetting(TargetMode.Target2D);

            base.OnAwake();
        }

        public override void OnUpdate()
        {
            if (f_paused) return;
            // A zero time scale freezes both animations without advancing elapsedTime, so they
            // finish later instead of skipping ahead.
            if (Utility.GetTimeScale() == 0f) return;

            UpdateFieldOfView();
            UpdateFar();

            // 親クラスのupdate処理
            base.OnUpdate();
        }


        /// <summary>
        /// Falls back to GetComponent when the cached reference is not yet set, for example before
        /// OnAwake.
        /// </summary>
        public Camera GetCamera()
        {
            if (f_camera != null)
            {
                return f_camera;
            }
            return GetComponent<Camera>();
        }

        public void SetDefaultSetting(TargetMode mode, bool audioListenerEnable = false, bool motionBlurEnable = false)
        {
            // Runs for both modes; the 3D branch sets it again to the same value.
            SetAudioListener(audioListenerEnable);

            if (mode == TargetMode.Target2D)
            {
                SetClearFlag(CameraClearFlags.Depth);
                // RENDER_TARGET_2D is a layer index; SetCullingMask turns it into a mask holding
                // only that layer.
                SetCullingMask(SystemWork.RENDER_TARGET_2D);
                SetProjectionMode(ProjectionMode.Orthographic);
                // The orthographic size is half the view height in world units. The negative near
                // plane lets objects on either side of the camera, up to 1000 away, be drawn.
                SetOrthographicSize(480f);
                SetNearClipPlane(-1000f);
                SetFarClipPlane(1000f);

                // 2Dの解像度の設定
                if (SystemWork.gameScreen.GetResolution() == AlviZa.GameScreen.ResolutionMode.Mode320x480)
                {
                    //2D描画エリアの幅を設定
                    SetNormalizedViewPortRect(0, 0,
                                              320,
                                              480);
                }
                else if (SystemWork.gameScreen.GetResolution() == AlviZa.GameScreen.ResolutionMode.Mode360x540)
                {
                    //2D描画エリアの幅を設定
                    SetNormalizedViewPortRect(0, 0,
                                              360,
                                              540);
                }
                else if (SystemWork.gameScreen.GetResolution() == AlviZa.GameScreen.ResolutionMode.Mode480x720)
                {
                    //2D描画エリアの幅を設定
                    SetNormalizedViewPortRect(0, 0,
                                              480,
                                              720);
                }
                else if (SystemWork.gameScreen.GetResolution() == AlviZa.GameScreen.ResolutionMode.Mode380x570)
                {
                    //2D描画エリアの幅を設定
                    SetNormalizedViewPortRect(0, 0,
                                              380,
                                              570);
                }
                else if (SystemWork.gameScreen.GetResolution() == AlviZa.GameScreen.ResolutionMode.Mode375x562)
                {
                    // Each resolution branch passes its own pixel width and height as the rect
                    // size. A resolution that matches no branch falls to the 640x960 case.
                    SetNormalizedViewPortRect(0, 0,
                                              375,
                                              562);
                }
                else
                {
                    //2D描画エリアの幅を設定
                    SetNormalizedViewPortRect(0, 0,
                                              640,
                                              960);
                }
                // The 3D preset uses depth -1, so the 2D camera renders after it. Because the 2D
                // camera only clears depth, the 3D image stays under the 2D layer.
                SetDepth(0);
            }
            else if (mode == TargetMode.Target3D)
            {
                SetAudioListener(audioListenerEnable);
                SetClearFlag(CameraClearFlags.Color);
                SetCullingMask(SystemWork.RENDER_TARGET_3D);
                SetProjectionMode(ProjectionMode.Perspective);
                SetFieldOfView(90f);
                SetNearClipPlane(100f);
                // Gives a far plane of 80000, with the near plane at 100.
                SetFarClipPlane(8000f * 10);
                SetNormalizedViewPortRect(0,
                                          0,
                                          3.2f,
                                          4.8f);
                SetDepth(-1);
                // The fill colour used by the Color clear flag set above.
                SetBackGroundColor(Utility.ToColor(123, 244, 159));
            }
        }

        // 更新処理
        protected virtual void UpdateFieldOfView()
        {
            // Progress runs from 0 to 1 and blends from sv.x to ev.x. With targetTime 4, Linear
            // gives 0.25, 0.5, 0.75. Add gives (e+1)e/((t+1)t) = 0.1, 0.3, 0.6, so it speeds up.
            // Sub gives (2t-e+1)e/((t+1)t) = 0.4, 0.7, 0.9, so it slows down.
            if (f_fovmi.processing == true)			// 変化処理中
            {
                float value = 0f;
                float progress = 0f;
                float offset = 1f;
                int target = f_fovmi.targetTime;
                int elapsed = f_fovmi.elapsedTime;

                switch (f_fovmi.interpolationMode)
                {
                    // 線形補間 Linier Interpolation
                    case InterpolationMode.Linear:
                        // SetFieldOfView only starts an animation when time > 0, so target is
                        // never zero here. Any mode not listed leaves progress at 0 and holds the
                        // start value until the end snap.
                        progress = 1f / target * elapsed;
                        break;

                    // 増加
                    case InterpolationMode.Add:
                        progress = ((elapsed + offset) * elapsed * 0.5f) / ((target + offset) * target * 0.5f);
                        break;

                    // 減少
                    case InterpolationMode.Sub:
                        progress = ((target * 2f - elapsed + offset) * elapsed * 0.5f) / ((target + offset) * target * 0.5f);
                        break;
                }

                // Once elapsed reaches target, the exact end value is applied and the animation
                // stops. With target 4, the updates at elapsed 0 to 3 blend and the fifth update
                // snaps to ev.x.
                if (elapsed >= target)
                {
                    // 座標を更新し END処理
                    value = f_fovmi.ev.x;
                    f_fovmi.processing = false;
                }
                else
                {
                    // 指定量以下は補正
                    if (progress > 1f)
                    {
                        progress = 1f;
                    }
                    if (progress < 0f)
                    {
                        progress = 0f;
                    }

                    value = f_fovmi.sv.x + (f_fovmi.ev.x - f_fovmi.sv.x) * (progress * 1f);
                }

                // Passing time 0 writes the camera directly instead of restarting the animation.
                SetFieldOfView(value, 0, InterpolationMode.Linear);
                // Incremented after the value is applied, so the first update uses elapsed 0,
                // which is the start value.
                f_fovmi.elapsedTime++;
            }
        }

        // 更新処理
        protected virtual void UpdateFar()
        {
            // Same stepping as UpdateFieldOfView, applied to the far clip plane with f_farmi.
            if (f_farmi.processing == true)			// 変化処理中
            {
                float value = 0f;
                float progress = 0f;
                float offset = 1f;
                int target = f_farmi.targetTime;
                int elapsed = f_farmi.elapsedTime;

                switch (f_farmi.interpolationMode)
                {
                    // 線形補間 Linier Interpolation
                    case InterpolationMode.Linear:
                        progress = 1f / target * elapsed;
                        break;

                    // 増加
                    case InterpolationMode.Add:
                        progress = ((elapsed + offset) * elapsed * 0.5f) / ((target + offset) * target * 0.5f);
                        break;

                    // 減少
                    case InterpolationMode.Sub:
                        progress = ((target * 2f - elapsed + offset) * elapsed * 0.5f) / ((target + offset) * target * 0.5f);
                        break;
                }

                // Snaps to the end value and clears processing, so later updates skip this block.
                if (elapsed >= target)
                {
                    // 座標を更新し END処理
                    value = f_farmi.ev.x;
                    f_farmi.processing = false;
                }
                else
                {
                    // 指定量以下は補正
                    if (progress > 1f)
                    {
                        progress = 1f;
                    }
                    if (progress < 0f)
                    {
                        progress = 0f;
                    }

                    value = f_farmi.sv.x + (f_farmi.ev.x - f_farmi.sv.x) * (progress * 1f);
                }

                // Time 0 makes SetFarClipPlane write the camera directly rather than start a new
                // animation.
                SetFarClipPlane(value, 0, InterpolationMode.Linear);
                f_farmi.elapsedTime++;
            }
        }

        // public function
        public void SetClearFlag(CameraClearFlags flags)
        {
            f_camera.clearFlags = flags;
        }

        public void SetCullingMask(int target)
        {
            // Replaces the whole mask with the single layer 1 << target. For example, target 8
            // gives mask 256 and hides every other layer.
            f_camera.cullingMask = 1 << target;
        }

        public void SetBackGroundColor(Color color)
        {
            f_camera.backgroundColor = color;
        }

        public void SetProjectionMode(ProjectionMode mode)
        {
            f_camera.orthographic = (mode == ProjectionMode.Orthographic) ? true : false;
        }

        public void SetFieldOfView(float value, int time = 0, InterpolationMode interpolationMode = InterpolationMode.Linear)
        {
            // An immediate set does not clear a running animation, so that animation's next update
            // overwrites this value.
            if (time <= 0)
            {
                f_camera.fieldOfView = value;
            }
            else
            {
                // The start value is read from the camera, so an animation begun mid-way carries
                // on from the current field of view.
                f_fovmi.sv.x = f_camera.fieldOfView;
                f_fovmi.ev.x = value;
                f_fovmi.targetTime = time;
                f_fovmi.elapsedTime = 0;
                f_fovmi.interpolationMode = interpolationMode;
                f_fovmi.processing = true;
            }
        }

        public float GetFieldOfView()
        {
            return f_camera.fieldOfView;
        }

        public void SetOrthographicSize(float size)
        {
            f_camera.orthographicSize = size;
        }

        public void SetNearClipPlane(float near)
        {
            f_camera.nearClipPlane = near;
        }

        public void SetFarClipPlane(float far, int time = 0, InterpolationMode interpolationMode = InterpolationMode.Linear)
        {
            // As with field of view, an immediate set leaves any running far-plane animation
            // active.
            if (time <= 0)
            {
                f_camera.farClipPlane = far;
            }
            else
            {
                // The animation starts from the camera's current far plane and moves toward the
                // given value over time updates.
                f_farmi.sv.x = f_camera.farClipPlane;
                f_farmi.ev.x = far;
                f_farmi.targetTime = time;
                f_farmi.elapsedTime = 0;
                f_farmi.interpolationMode = interpolationMode;
                f_farmi.processing = true;
            }
        }

        public void SetNormalizedViewPortRect(float x, float y, float w, float h)
        {
            // The x, y, width and height are passed unchanged to Camera.rect.
            f_camera.rect = new Rect(x, y, w, h);
        }

        public void SetDepth(float depth)
        {
            // Cameras with higher depth render later, drawing over those with lower depth.
            f_camera.depth = depth;
        }

        public void SetHookGameObject(GameObject hookObject)
        {
            // A null hook detaches the camera to the scene root; otherwise the camera follows the
            // hook object's transform.
            if (hookObject == null)
            {
                transform.parent = null;
            }
            else
            {
                transform.parent = hookObject.transform;
            }
        }

        public void SetAudioListener(bool enable)
        {
            // Toggles the cached listener. That listener is created in OnAwake if missing, so this
            // needs OnAwake to have run first.
            f_audioListener.enabled = enable;
        }
    }
}
