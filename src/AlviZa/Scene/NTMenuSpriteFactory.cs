/*
 * The same one-shot menu opening as MenuSpriteFactory, but as a helper that is not a Task: the
 * owning Task passed to the constructor creates the MenuSprite children through PAddMenuSprite.
 * Its OnDestroy and OnUpdate are plain methods, not Task overrides. It also keeps a phase and a
 * phase time. Moving to a new phase resets the time to 0, setting the current phase again keeps
 * it, and only SetPhaseTime writes the time.
 */
using UnityEngine;

namespace AlviZa.Scene {
	public class NTMenuSpriteFactory {
		private readonly Task		owner;
		protected bool				f_createdMenu;
		protected MenuSprite[]		f_menuSprites;
		private int					f_phase;							// プログラム進行ステップ
		private int					f_phaseTime;						// プログラム進行時間
		
		public NTMenuSpriteFactory(Task owner) {
			this.owner = owner;
		}

		public void OnDestroy() {
			// 所持してるMenuSpriteを解放する
			for(int i=0; f_menuSprites != null && i<f_menuSprites.Length; i++) {
				if(f_menuSprites[i] != null ) {
					f_menuSprites[i].Exit();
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

		public virtual void OnUpdate() {
		}

		protected virtual void __OpenMenu(string[] menulists, int resourceid = -1, bool pooluse = true) {
			// A null list or an already opened menu returns with nothing done; an empty array
			// still sets the flag and creates no sprites.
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
			// If an array already exists from an earlier AddCreateMenu call, it is reused and must
			// hold at least max sprites.
			AddCreateMenu(max);

			// このシーンのメニューを開く
			for(int i=0; i<max; i++) {
				f_menuSprites[i].SetMenu(menulists[i], pooluse, resourceid);
				if(screenAlign != null) {
					f_menuSprites[i].SetScreenAlignment((Sprite.ScreenAlignment)screenAlign[i]);
				}
			}
		}
		
		/// <summary>パフォーマンスの為、明示的に最大のメニューを作成しておく</summary>
		protected void AddCreateMenu(int menumax) {
			if(f_menuSprites != null) {
				return;
			}
			f_menuSprites = new MenuSprite[menumax];
			for(int i=0; i<f_menuSprites.Length; i++) {
				// Children come from the owner given to the constructor rather than from this
				// object.
				f_menuSprites[i] = owner.PAddMenuSprite("MenuSprite", "menuSprite", true);
			}
		}
	}
}
