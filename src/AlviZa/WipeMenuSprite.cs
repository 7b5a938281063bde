/*
 * A Task that covers the screen with one plane MenuSprite to fade from or to white or black, or to
 * show a stripe. Play records the wipe type, prepares the plane's image, position, scale, colour,
 * starting alpha, visibility and box collider, then restarts PHASE_PLAY at phase time 0. On each
 * OnUpdate, _Play derives the alpha from the phase time and switches to PHASE_STOP once the type's
 * step count is reached. Callers poll IsPlaying to learn when the wipe is done. The task and its
 * sprite are put in the system pause group.
 */
using UnityEngine;

namespace AlviZa {
	public class WipeMenuSprite : Task {
		public enum WipeType {
			Unset = -1
			,WhiteBlank		/// 白
			,WhiteFadeIn	/// 白からフェードイン
			,WhiteFadeOut	/// 白からフェードアウト
			,WhiteHalfFadeIn	/// 半透明で白からフェードイン
			,WhiteHalfFadeOut	/// 半透明で白からフェードアウト
			,WhiteHalfTimeFadeIn	/// 半透明で白から早くフェードイン
			,WhiteHalfTimeFadeOut	/// 半透明で白から早くフェードアウト
			,BlackBlank		/// 黒
			,BlackFadeIn	/// 黒からフェードイン
			,BlackFadeOut	/// 黒からフェードアウト
			,BlackHalfFadeIn	/// 半透明で黒からフェードイン
			,BlackHalfFadeOut	/// 半透明で黒からフェードアウト
			,BlackHalfColorFadeOut	/// 色半半透明で黒からフェードアウト
			,BlackHalfColorFadeIn	/// 色半半透明で黒からフェードイン
			,StripeIn		/// ストライプインモーション
			,StripeOut		/// ストライプアウトモーション
			,AnimationFadeIn
			,AnimationFadeOut
		};

		/// <summary>
		/// Render target index passed to SetRenderTarget for every plane.
		/// </summary>
		public enum RenderTarget {
			Render2D = 5,		/// DOF2Dよりも手前に設定したい場合
		};

		/// <summary>
		/// Same group as ConstParams.PAUSE_GROUP_SYSTEM; both are User01.
		/// </summary>
		public static readonly Base.PauseGroup PAUSE_GROUP_SYSTEM = Base.PauseGroup.User01;

		private const int PHASE_PLAY = 0;
		private const int PHASE_STOP = 1;

		private const int SPRITE_MAIN = 0;
		private const int SPRITE_MAX = 1;

		private const int ANIMATION_MAIN = 0;
		private const int ANIMATION_SUB = 1;
		private const int ANIMATION_MAX = 2;

		private int			f_phaseTime;
		private bool		f_createdPlaneSprite;
		private WipeType	f_type = WipeType.Unset;
		/// <summary>
		/// SPRITE_MAX is 1, so each loop over the sprites, including the stripe ones, touches only
		/// the main plane.
		/// </summary>
		private MenuSprite[]	f_sprites = new MenuSprite[SPRITE_MAX];

		public WipeMenuSprite() {
		}

		public override void OnAwake() {
			base.OnAwake();

			// The sprite made below is given the same pause group as this task.
			SetPauseGroup(PAUSE_GROUP_SYSTEM);

			for(int i=0; i<f_sprites.Length; i++) {
				f_sprites[i] = AddMenuSprite("MenuSprite", "menuSprite", true);
				f_sprites[i].SetPauseGroup(PAUSE_GROUP_SYSTEM);
			}
		}

		public override void OnStart() {
			base.OnStart();
			// With f_type still Unset, the first update reaches _Play at time 0 and stops at once.
			SetPhase(PHASE_PLAY);
		}

		public override void OnDestroy() {
			base.OnDestroy();
		}

		public override void OnUpdate() {
			base.OnUpdate();

			// Read once per update so that every branch of _Play sees the same time.
			f_phaseTime = GetPhaseTime();

			switch(GetPhase()) {
			case PHASE_PLAY:
				_Play();
				break;
			case PHASE_STOP:
				_Stop();
				break;
			}
		}

		/// <summary>
		/// Each fade steps alpha linearly from phase time and stops when the sum reaches its end
		/// value. Fade-ins then hide the plane and disable its collider, while fade-outs leave it
		/// visible and enabled so it keeps covering the screen.
		/// </summary>
		private void _Play() {
			switch(f_type) {
			case WipeType.Unset:
			case WipeType.WhiteBlank:
			case WipeType.BlackBlank:
				// Blank and Unset types only need to stop; the plane stays as Play left it.
				if(f_phaseTime == 0) {
					SetPhase(PHASE_STOP);
				}
				break;
			case WipeType.WhiteFadeIn:
			case WipeType.BlackFadeIn:
				// At time 15, 255 − 17·15 = 0, so the fade runs 15 steps down to transparent.
				f_sprites[SPRITE_MAIN].SetAlpha(255f-17f*f_phaseTime, 0, Sprite.InterpolationMode.Linear);
				if(f_phaseTime >= 15) {
					f_sprites[SPRITE_MAIN].SetVisible(false);
					f_sprites[SPRITE_MAIN].DisableBoxCollider();
					SetPhase(PHASE_STOP);
				}
				break;
			case WipeType.WhiteHalfTimeFadeIn:
				// 31.875·8 = 255, so this reaches 0 at time 8, about twice as fast as the 15-step
				// fade.
				f_sprites[SPRITE_MAIN].SetAlpha(255f-31.875f*f_phaseTime, 0, Sprite.InterpolationMode.Linear);
				if(f_phaseTime >= 8) {
					f_sprites[SPRITE_MAIN].SetVisible(false);
					f_sprites[SPRITE_MAIN].DisableBoxCollider();
					SetPhase(PHASE_STOP);
				}
				break;
			case WipeType.WhiteFadeOut:
			case WipeType.BlackFadeOut:
				// 17·15 = 255; alpha is then set to exactly 255.
				f_sprites[SPRITE_MAIN].SetAlpha(17f*f_phaseTime, 0, Sprite.InterpolationMode.Linear);
				if(f_phaseTime >= 15) {
					f_sprites[SPRITE_MAIN].SetAlpha(255, 0, Sprite.InterpolationMode.Linear);
					SetPhase(PHASE_STOP);
				}
				break;
			case WipeType.BlackHalfColorFadeOut:
				// 8.5·15 = 127.5, so this fades out only to about half opacity.
				f_sprites[SPRITE_MAIN].SetAlpha(8.5f*f_phaseTime, 0, Sprite.InterpolationMode.Linear);
				if(f_phaseTime >= 15) {
					f_sprites[SPRITE_MAIN].SetAlpha(127.5f, 0, Sprite.InterpolationMode.Linear);
					SetPhase(PHASE_STOP);
				}
				break;
			case WipeType.BlackHalfColorFadeIn:
				// Starts from the half value, 127.5, and reaches 0 at time 15.
				f_sprites[SPRITE_MAIN].SetAlpha(127.5f-8.5f*f_phaseTime, 0, Sprite.InterpolationMode.Linear);
				if(f_phaseTime >= 15) {
					f_sprites[SPRITE_MAIN].SetVisible(false);
					f_sprites[SPRITE_MAIN].DisableBoxCollider();
					SetPhase(PHASE_STOP);
				}
				break;
			case WipeType.WhiteHalfTimeFadeOut:
				f_sprites[SPRITE_MAIN].SetAlpha(31.875f*f_phaseTime, 0, Sprite.InterpolationMode.Linear);
				if(f_phaseTime >= 8) {
					f_sprites[SPRITE_MAIN].SetAlpha(255, 0, Sprite.InterpolationMode.Linear);
					SetPhase(PHASE_STOP);
				}
				break;
			case WipeType.WhiteHalfFadeIn:
			case WipeType.BlackHalfFadeIn:
				// 150 − 18.75·8 = 0, starting from the alpha 150 that Play sets.
				f_sprites[SPRITE_MAIN].SetAlpha(150f-18.75f*f_phaseTime, 0, Sprite.InterpolationMode.Linear);
				if(f_phaseTime >= 8) {
					f_sprites[SPRITE_MAIN].SetVisible(false);
					f_sprites[SPRITE_MAIN].DisableBoxCollider();
					SetPhase(PHASE_STOP);
				}
				break;
			case WipeType.WhiteHalfFadeOut:
			case WipeType.BlackHalfFadeOut:
				// 18.75·8 = 150, so the half fade-out ends at alpha 150.
				f_sprites[SPRITE_MAIN].SetAlpha(18.75f*f_phaseTime, 0, Sprite.InterpolationMode.Linear);
				if(f_phaseTime >= 8) {
					f_sprites[SPRITE_MAIN].SetAlpha(150f, 0, Sprite.InterpolationMode.Linear);
					SetPhase(PHASE_STOP);
				}
				break;
			case WipeType.StripeIn:
				for(int i =0; i<SPRITE_MAX; i++) {
					// 255 − 85·3 = 0 at time 3.
					f_sprites[i].SetAlpha(255f-85f*f_phaseTime, 0, Sprite.InterpolationMode.Linear);
				}
				if(f_phaseTime >= 3) {
					for(int i =0; i<SPRITE_MAX; i++) {
						f_sprites[i].SetVisible(false);
						f_sprites[i].DisableBoxCollider();
					}
					SetPhase(PHASE_STOP);
				}
				break;
			case WipeType.StripeOut:
				for(int i =0; i<SPRITE_MAX; i++) {
					// From 128 at time 0 to 18.2·7 + 128 = 255.4 at time 7, so alpha is then set
					// to exactly 255.
					f_sprites[i].SetAlpha(18.2f*f_phaseTime + 128f, 0, Sprite.InterpolationMode.Linear);
				}
				if(f_phaseTime >= 7) {
					for(int i =0; i<SPRITE_MAX; i++) {
						f_sprites[i].SetAlpha(255, 0, Sprite.InterpolationMode.Linear);
					}
					SetPhase(PHASE_STOP);
				}
				break;
			case WipeType.AnimationFadeIn:
				// Like WhiteFadeIn, except the last step hides the plane without writing alpha 0.
				if(f_phaseTime < 15) {
					f_sprites[SPRITE_MAIN].SetAlpha(255f-17f*f_phaseTime, 0, Sprite.InterpolationMode.Linear);
				}
				else {
					f_sprites[SPRITE_MAIN].SetVisible(false);
					f_sprites[SPRITE_MAIN].DisableBoxCollider();
					SetPhase(PHASE_STOP);
				}
				break;
			case WipeType.AnimationFadeOut:
				// Play leaves this type hidden, so the wipe ends on the first update.
				SetPhase(PHASE_STOP);
				break;
			}
		}

		private void _Stop() {
		}

		/// <summary>
		/// Plays with the plane at the origin and z 0, using the given sort order.
		/// </summary>
		public void PlaySort(WipeType type, int sortinorder) {
			Play(type, 0f, 0f, 0f, sortinorder);
		}

		/// <summary>
		/// z, ix and iy place the main plane; sortinorder only takes effect on the first
		/// CreatePlaneSprite call.
		/// </summary>
		public void Play(WipeType type, float z = -8f, float ix = 0, float iy = 0, int sortinorder = 1) {
			f_type = type;

			switch(f_type) {
			case WipeType.Unset:
				// Unset hides the plane and does not load it.
				for(int i=0; i<SPRITE_MAX; i++) {
					f_sprites[i].SetVisible(false);
				}
				break;
			case WipeType.WhiteBlank:
			case WipeType.WhiteFadeIn:
			case WipeType.WhiteHalfTimeFadeIn:
				CreatePlaneSprite(SPRITE_MAIN, sortinorder);
				f_sprites[SPRITE_MAIN].SetPosition(ix, iy, z);
				// The plane is scaled by the game screen's width and height; the same preparation
				// follows for each fade type, differing only in colour and starting alpha.
				f_sprites[SPRITE_MAIN].SetScale(gameScreen.GetWidth(), gameScreen.GetHeight(), 1, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetColor(Utility.ToColor(255, 255, 255, 255));
				f_sprites[SPRITE_MAIN].SetAlpha(255, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetVisible(true);
				f_sprites[SPRITE_MAIN].SetRenderTarget((int)RenderTarget.Render2D, true);
				// The collider stays enabled for the whole wipe.
				f_sprites[SPRITE_MAIN].EnableBoxCollider();
				break;
			case WipeType.WhiteFadeOut:
			case WipeType.WhiteHalfTimeFadeOut:
				CreatePlaneSprite(SPRITE_MAIN, sortinorder);
				f_sprites[SPRITE_MAIN].SetPosition(ix, iy, z);
				f_sprites[SPRITE_MAIN].SetScale(gameScreen.GetWidth(), gameScreen.GetHeight(), 1, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetColor(Utility.ToColor(255, 255, 255, 255));
				// Fade-outs start transparent and rise to their end alpha in _Play.
				f_sprites[SPRITE_MAIN].SetAlpha(0, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetVisible(true);
				f_sprites[SPRITE_MAIN].SetRenderTarget((int)RenderTarget.Render2D, true);
				f_sprites[SPRITE_MAIN].EnableBoxCollider();
				break;
			case WipeType.WhiteHalfFadeIn:
				CreatePlaneSprite(SPRITE_MAIN, sortinorder);
				f_sprites[SPRITE_MAIN].SetPosition(ix, iy, z);
				f_sprites[SPRITE_MAIN].SetScale(gameScreen.GetWidth(), gameScreen.GetHeight(), 1, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetColor(Utility.ToColor(255, 255, 255, 255));
				// Starting alpha 150 matches the start of the half fade-in in _Play.
				f_sprites[SPRITE_MAIN].SetAlpha(150f, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetVisible(true);
				f_sprites[SPRITE_MAIN].SetRenderTarget((int)RenderTarget.Render2D, true);
				f_sprites[SPRITE_MAIN].EnableBoxCollider();
				break;
			case WipeType.WhiteHalfFadeOut:
				CreatePlaneSprite(SPRITE_MAIN, sortinorder);
				f_sprites[SPRITE_MAIN].SetPosition(ix, iy, z);
				f_sprites[SPRITE_MAIN].SetScale(gameScreen.GetWidth(), gameScreen.GetHeight(), 1, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetColor(Utility.ToColor(255, 255, 255, 255));
				f_sprites[SPRITE_MAIN].SetAlpha(0, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetVisible(true);
				f_sprites[SPRITE_MAIN].SetRenderTarget((int)RenderTarget.Render2D, true);
				f_sprites[SPRITE_MAIN].EnableBoxCollider();
				break;
			case WipeType.BlackBlank:
			case WipeType.BlackFadeIn:
				CreatePlaneSprite(SPRITE_MAIN, sortinorder);
				f_sprites[SPRITE_MAIN].SetPosition(ix, iy, z);
				f_sprites[SPRITE_MAIN].SetScale(gameScreen.GetWidth(), gameScreen.GetHeight(), 1, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetColor(Utility.ToColor(0, 0, 0, 255));
				f_sprites[SPRITE_MAIN].SetAlpha(255, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetVisible(true);
				f_sprites[SPRITE_MAIN].SetRenderTarget((int)RenderTarget.Render2D, true);
				f_sprites[SPRITE_MAIN].EnableBoxCollider();
				break;
			case WipeType.BlackFadeOut:
			case WipeType.BlackHalfColorFadeOut:
				CreatePlaneSprite(SPRITE_MAIN, sortinorder);
				f_sprites[SPRITE_MAIN].SetPosition(ix, iy, z);
				f_sprites[SPRITE_MAIN].SetScale(gameScreen.GetWidth(), gameScreen.GetHeight(), 1, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetColor(Utility.ToColor(0, 0, 0, 255));
				f_sprites[SPRITE_MAIN].SetAlpha(0, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetVisible(true);
				f_sprites[SPRITE_MAIN].SetRenderTarget((int)RenderTarget.Render2D, true);
				f_sprites[SPRITE_MAIN].EnableBoxCollider();
				break;
			case WipeType.BlackHalfFadeIn:
			case WipeType.BlackHalfColorFadeIn:
				CreatePlaneSprite(SPRITE_MAIN, sortinorder);
				f_sprites[SPRITE_MAIN].SetPosition(ix, iy, z);
				f_sprites[SPRITE_MAIN].SetScale(gameScreen.GetWidth(), gameScreen.GetHeight(), 1, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetColor(Utility.ToColor(0, 0, 0, 255));
				f_sprites[SPRITE_MAIN].SetAlpha(150, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetVisible(true);
				f_sprites[SPRITE_MAIN].SetRenderTarget((int)RenderTarget.Render2D, true);
				f_sprites[SPRITE_MAIN].EnableBoxCollider();
				break;
			case WipeType.BlackHalfFadeOut:
				CreatePlaneSprite(SPRITE_MAIN, sortinorder);
				f_sprites[SPRITE_MAIN].SetPosition(ix, iy, z);
				f_sprites[SPRITE_MAIN].SetScale(gameScreen.GetWidth(), gameScreen.GetHeight(), 1, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetColor(Utility.ToColor(0, 0, 0, 255));
				f_sprites[SPRITE_MAIN].SetAlpha(0, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetVisible(true);
				f_sprites[SPRITE_MAIN].SetRenderTarget((int)RenderTarget.Render2D, true);
				f_sprites[SPRITE_MAIN].EnableBoxCollider();
				break;
			case WipeType.StripeIn:
				for(int i=0; i<SPRITE_MAX; i++) {
					CreatePlaneSprite(i, sortinorder);
					// Stripes use a fixed 24 by 1 scale instead of screen size, and no colour is
					// set, so the colour from an earlier Play remains.
					f_sprites[i].SetScale(24, 1f, 1, 0, Sprite.InterpolationMode.Linear);
					f_sprites[i].SetAlpha(255, 0, Sprite.InterpolationMode.Linear);
					f_sprites[i].SetVisible(true);
					f_sprites[i].SetRenderTarget((int)RenderTarget.Render2D, true);
					f_sprites[i].EnableBoxCollider();
				}
				f_sprites[SPRITE_MAIN].SetPosition(ix, iy, z);
				break;
			case WipeType.StripeOut:
				for(int i=0; i<SPRITE_MAX; i++) {
					CreatePlaneSprite(i, sortinorder);
					f_sprites[i].SetScale(24, 1f, 1, 0, Sprite.InterpolationMode.Linear);
					// 128 is the starting alpha of the stripe-out step in _Play.
					f_sprites[i].SetAlpha(128, 0, Sprite.InterpolationMode.Linear);
					f_sprites[i].SetVisible(true);
					f_sprites[i].SetRenderTarget((int)RenderTarget.Render2D, true);
					f_sprites[i].EnableBoxCollider();
				}
				f_sprites[SPRITE_MAIN].SetPosition(ix, iy, z);
				break;
			case WipeType.AnimationFadeIn:
				CreatePlaneSprite(SPRITE_MAIN, sortinorder);
				f_sprites[SPRITE_MAIN].SetPosition(ix, iy, z);
				f_sprites[SPRITE_MAIN].SetScale(gameScreen.GetWidth(), gameScreen.GetHeight(), 1, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetColor(Utility.ToColor(255, 255, 255, 255));
				f_sprites[SPRITE_MAIN].SetAlpha(255, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetVisible(true);
				f_sprites[SPRITE_MAIN].SetRenderTarget((int)RenderTarget.Render2D, true);
				f_sprites[SPRITE_MAIN].EnableBoxCollider();
				break;
			case WipeType.AnimationFadeOut:
				// Only alpha, position, scale and colour are reset; the plane stays hidden and its
				// collider is left as it was.
				for(int i=0; i<SPRITE_MAX; i++) {
					f_sprites[i].SetVisible(false);
				}
				f_sprites[SPRITE_MAIN].SetPosition(ix, iy, z);
				f_sprites[SPRITE_MAIN].SetScale(gameScreen.GetWidth(), gameScreen.GetHeight(), 1, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetColor(Utility.ToColor(255, 255, 255, 255));
				f_sprites[SPRITE_MAIN].SetAlpha(0, 0, Sprite.InterpolationMode.Linear);
				f_sprites[SPRITE_MAIN].SetVisible(false);
				f_sprites[SPRITE_MAIN].SetRenderTarget((int)RenderTarget.Render2D, true);
				break;
			}

			// SetPhase resets the phase time only when the phase changes, so it is reset here too
			// for a Play during a running wipe.
			SetPhase(PHASE_PLAY);
			SetPhaseTime(0);
		}

		/// <summary>
		/// Ends the wipe where it is; the plane keeps its current alpha, visibility and collider.
		/// </summary>
		public void Stop() {
			SetPhase(PHASE_STOP);
		}

		public bool IsPlaying() {
			// True only while in PHASE_PLAY; PHASE_STOP is set by _Play when a wipe finishes, or
			// by Stop.
			return GetPhase() == PHASE_PLAY ? true : false;
		}

		public WipeType GetWipeType() {
			return f_type;
		}

		/// <summary>
		/// One flag covers every index, so only the first call loads the image and sets the order
		/// layer. Later calls, even with another index or sort order, do nothing.
		/// </summary>
		public void CreatePlaneSprite(int no = SPRITE_MAIN, int sortinorder = 1) {
			if(!f_createdPlaneSprite) {
				// SPRITE_MAIN is 0, so the index is simply no.
				f_sprites[SPRITE_MAIN + no].SetMenu("menu_plane_sprite", true, (int)AssetBundleManager.AssetBundleType.Resource1);
				f_createdPlaneSprite = true;
				f_sprites[SPRITE_MAIN + no].SetOrderLayer(sortinorder);
			}
		}
	}
}
