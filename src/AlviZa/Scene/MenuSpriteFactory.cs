/*
 * A Task that opens a scene menu once. __OpenMenu gives every entry a MIDDLE_LEFT alignment and
 * forwards to __OpenMenu_ScreenAlign. That method marks the menu as created, has AddCreateMenu
 * make one child MenuSprite per entry, then gives each sprite its menu name and alignment.
 * OnDestroy calls Exit on every sprite still held.
 */
using UnityEngine;

namespace AlviZa.Scene {
	public class MenuSpriteFactory : Task {
		protected bool f_createdMenu;
		protected MenuSprite[] f_menuSprites;

		public MenuSpriteFactory() {
		}

		public override void OnAwake() {
			base.OnAwake();
		}
		
		public override void OnStart() {
			base.OnStart();
		}
		
		public override void OnDestroy() {
			base.OnDestroy();

			// 所持してるMenuSpriteを解放する
			for(int i=0; f_menuSprites != null && i<f_menuSprites.Length; i++) {
				if(f_menuSprites[i] != null ) {
					f_menuSprites[i].Exit();
				}
			}
		}

		public override void OnUpdate() {
			base.OnUpdate();
		}

		protected virtual void __OpenMenu(string[] menulists, int resourceid = -1, bool pooluse = true) {
			// Does nothing for a null list or once a menu has been opened; an empty array goes
			// through, creates no sprites and still blocks later opens.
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
			// AddCreateMenu keeps any array that already exists, so menulists must not be longer
			// than an earlier preallocation.
			AddCreateMenu(max);

			// このシーンのメニューを開く
			for(int i=0; i<max; i++) {
				f_menuSprites[i].SetMenu(menulists[i], pooluse, resourceid);
				if(screenAlign != null) {
					// A non-null screenAlign needs at least as many entries as menulists.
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
				f_menuSprites[i] = AddMenuSprite("MenuSprite", "menuSprite", true);
			}
		}
	}
}
