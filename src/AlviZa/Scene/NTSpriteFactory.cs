/*
 * Opens a one-shot set of plain Sprites for an owning Task, following the same steps as
 * NTMenuSpriteFactory. __OpenMenu fills a MIDDLE_LEFT alignment array and calls
 * __OpenMenu_ScreenAlign, which sets the created flag and has AddCreateMenu build the sprites
 * through the owner's PAddSprite. Each entry is then loaded as an image. It keeps the same phase
 * and phase-time pair, where changing the phase resets the time to 0.
 */
using UnityEngine;

namespace AlviZa.Scene {
	public class NTSpriteFactory {
		private readonly Task		owner;
		protected bool				f_createdMenu;
		protected Sprite[]			f_sprites;
		private int					f_phase;							// プログラム進行ステップ
		private int					f_phaseTime;						// プログラム進行時間
		
		public NTSpriteFactory(Task owner) {
			this.owner = owner;
		}

		public void OnDestroy() {
			// 所持してるSpriteを解放する
			for(int i=0; f_sprites != null && i<f_sprites.Length; i++) {
				if(f_sprites[i] != null ) {
					f_sprites[i].Exit();
				}
			}
		}

		protected void SetPhase(int phase) {
			if(f_phase != phase) {
				f_phase = phase;
				SetPhaseTime(0);
			}
		}
		protected int GetPhase() {
			return f_phase;
		}
		protected int phase {
			get { return GetPhase(); }
			set { SetPhase(value); }
		}
		protected void SetPhaseTime(int phaseTime) {
			f_phaseTime = phaseTime;
		}
		protected int GetPhaseTime() {
			return f_phaseTime;
		}
		protected int phaseTime {
			get { return GetPhaseTime(); }
		}

		public void OnUpdate() {
		}

		protected virtual void __OpenMenu(string[] menulists, int resourceid = -1, bool pooluse = true) {
			// Returns without effect for a null list or after the first open, including an open
			// made with an empty array.
			if(menulists == null || menulists.Length < 0 || f_createdMenu) {
				return;
			}
			int max = menulists.Length;
			int[] align = new int[max];
			for(int i=0; i<max; i++) {
				align[i] = (int)Sprite.ScreenAlignment.MIDDLE_LEFT;
			}
			__OpenMenu_ScreenAlign(menulists, resourceid, pooluse, align);
		}
		
		protected virtual void __OpenMenu_ScreenAlign(string[] menulists, int resourceid = -1, bool pooluse = true, int[] screenAlign = null) {
			if(menulists == null || menulists.Length < 0 || f_createdMenu) {
				return;
			}
			
			f_createdMenu = true;
			
			int max = menulists.Length;
			AddCreateMenu(max);

			// このシーンのメニューを開く
			for(int i=0; i<max; i++) {
				// Each entry is loaded as an image with a centre pivot, where the menu factories
				// use SetMenu instead.
				f_sprites[i].SetImage(menulists[i], Sprite.CenterPoint.Center, pooluse, resourceid);
				if(screenAlign != null) {
					// A non-null screenAlign must be at least as long as menulists.
					f_sprites[i].SetScreenAlignment((Sprite.ScreenAlignment)screenAlign[i]);
				}
			}
		}
		
		/// <summary>パフォーマンスの為、明示的に最大のメニューを作成しておく</summary>
		protected void AddCreateMenu(int menumax) {
			if(f_sprites != null) {
				return;
			}
			f_sprites = new Sprite[menumax];
			for(int i=0; i<f_sprites.Length; i++) {
				f_sprites[i] = owner.PAddSprite("Sprite", "sprite", true);
			}
		}
	}
}
