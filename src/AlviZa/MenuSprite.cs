/*
 * Places a menu prefab from PrefabDatabase as a child of this sprite and drives the menu's
 * descendants by GameObject name: buttons, labels, UISprites, visibility, position, scale, alpha,
 * panel order and colliders. SetMenu must run first. Until it has, GetGameObject returns null and
 * the setters that act on the menu or its children do nothing. Timed changes go through the
 * inherited StartMove, so they advance one frame at a time in Sprite.OnUpdate and stop while the
 * sprite is paused.
 */
using UnityEngine;

namespace AlviZa
{
	/// <summary>
	/// メニュープレハブを表示するスプライト。PrefabDatabaseに登録されたメニューを子に置き、
	/// 名前で指定した子のボタン・テキスト・画像・数字を操作する。
	/// </summary>
	public class MenuSprite : Sprite
	{
		///	数字の揃え方(NumberUISprite.AlignmentTypeと同じ並び)
		public enum AlignmentType
		{
			/// <summary>
			/// SetNumberValue casts this enum to NumberUISprite.AlignmentType by numeric value, so
			/// the member order must stay identical.
			/// </summary>
			Left,
			Center,
			Right,
			Default,
		}

		//	フィールド
		private GameObject		f_menu;					//メニューのインスタンス
		/// <summary>
		/// Remembers a SetVisible(bool) call made before SetMenu, so a menu created later starts
		/// shown or hidden to match.
		/// </summary>
		private bool			f_menuVisible = true;	//表示するか


		///	メニューの設定：名前とリソースIDで登録されたプレハブを置く
		public void SetMenu(string menuName, bool pooluse, int resourceid)
		{
			GameObject prefab = pdb.GetMenu(menuName, resourceid);
			if (prefab == null)
			{
				// A missing prefab only logs. f_menu keeps its previous value, which is null on a
				// first call.
				Debug.LogError("Error not menu name:" + menuName);
				return;
			}
			f_menu = Instantiate(prefab) as GameObject;
			f_menu.name = menuName;
			f_menu.transform.parent = transform;
			// Setting the parent keeps the prefab's world placement, so the local position and
			// scale are reset afterwards to sit exactly on this sprite.
			f_menu.transform.localPosition = Vector3.zero;
			f_menu.transform.localScale = Vector3.one;
			//	ボタンの押下を受け取る
			foreach (UIButton button in f_menu.GetComponentsInChildren<UIButton>(true))
			{
				// Every UIButton, inactive ones included, gets a UIButtonListener. IsButtonDecided
				// later reads that listener by the button's object name.
				button.gameObject.AddComponent<UIButtonListener>();
			}
			f_menu.SetActive(f_menuVisible);
		}

		///	子のゲームオブジェクトの取得：nullならメニュー
		public GameObject GetGameObject(string name = null)
		{
			// A null name, or the menu's own name, returns the menu itself. Any other name is
			// searched for among all of the menu's descendants.
			if (f_menu == null || name == null || f_menu.name == name)
			{
				return f_menu;
			}
			return f_menu.FindChildRecursively(name);
		}

		private T GetChildComponent<T>(string name) where T : Component
		{
			GameObject go = GetGameObject(name);
			// Yields null when the child is missing or has no T, so callers need only one null
			// check.
			return go == null ? null : go.GetComponent<T>();
		}

		///	ボタンが押されたか
		public bool IsButtonDecided(string buttonName)
		{
			UIButtonListener listener = GetChildComponent<UIButtonListener>(buttonName);
			// A button that has no listener reports false, because only SetMenu adds listeners.
			return listener != null && listener.IsClicked();
		}

		///	表示の設定
		public new void SetVisible(bool visible)
		{
			// This method hides Sprite.SetVisible with new, so a call made through a Sprite
			// reference toggles the image rather than the menu.
			f_menuVisible = visible;
			if (f_menu != null)
			{
				f_menu.SetActive(visible);
			}
		}

		///	子の表示の設定
		public void SetVisible(string name, bool visible)
		{
			GameObject go = GetGameObject(name);
			if (go != null)
			{
				go.SetActive(visible);
			}
		}

		///	子のテキストの設定
		public void SetText(string name, string text)
		{
			UILabel label = GetChildComponent<UILabel>(name);
			if (label != null)
			{
				label.text = text;
			}
		}

		///	子の画像の差し替え
		public void ChangeSprite(string name, string spriteName)
		{
			UISprite sprite = GetChildComponent<UISprite>(name);
			if (sprite != null)
			{
				sprite.spriteName = spriteName;
			}
		}

		///	数字の設定：メニューのNumberUISpriteへ
		public void SetNumberValue(string name, long value, AlignmentType alignmentType, bool numberDigitFixed)
		{
			// The NumberUISprite is looked up on the menu root only, and name is passed on
			// unchanged rather than resolved here.
			NumberUISprite number = f_menu == null ? null : f_menu.GetComponent<NumberUISprite>();
			if (number != null)
			{
				number.SetNumberValue(name, value, (NumberUISprite.AlignmentType)alignmentType, numberDigitFixed);
			}
		}

		///	色の設定：メニューのウィジェット全て
		public new void SetColor(Color color)
		{
			// The base call keeps Sprite's stored color in step. Each widget takes only the RGB
			// and keeps its own alpha, so an earlier SetAlpha fade survives a color change.
			// Because of new, a call through a Sprite reference skips the widgets.
			base.SetColor(color);
			if (f_menu == null) return;
			foreach (UIWidget widget in f_menu.GetComponentsInChildren<UIWidget>(true))
			{
				widget.color = new Color(color.r, color.g, color.b, widget.color.a);
			}
		}

		///	透明度の設定(0～255)
		public void SetAlpha(float alpha, int time, InterpolationMode interpolationMode)
		{
			if (f_menu == null) return;
			UIWidget widget = f_menu.GetComponentInChildren<UIWidget>();
			// The fade starts from the first widget's alpha, scaled from 0–1 to the 0–255 range
			// that Apply expects. For example, an alpha of 0.5 gives from = 127.5, and
			// SetAlpha(255, 30, Linear) then ramps to 255 over 30 frames. With no widget, from
			// equals the target, so the value stays flat.
			float from = widget == null ? alpha : widget.color.a * 255f;
			StartMove(f_menu.transform, MoveTarget.Alpha, new Vector3(from, 0, 0), new Vector3(alpha, 0, 0), time, interpolationMode);
		}

		///	子の位置
		public Vector3 GetPosition(string name)
		{
			GameObject go = GetGameObject(name);
			return go == null ? Vector3.zero : go.transform.localPosition;
		}

		///	子の位置の設定
		public void SetPosition(string name, float x, float y, float z)
		{
			// Time 0 makes StartMove cancel any running position move of that child and set the
			// position at once.
			MovePosition(name, x, y, z, 0, InterpolationMode.Linear);
		}

		///	子の位置の移動：timeフレームで
		public void MovePosition(string name, float x, float y, float z, int time, InterpolationMode interpolationMode)
		{
			GameObject go = GetGameObject(name);
			if (go != null)
			{
				StartMove(go.transform, MoveTarget.Position, go.transform.localPosition, new Vector3(x, y, z), time, interpolationMode);
			}
		}

		///	拡大率の設定：timeフレームで
		public void SetScale(float x, float y, float z, int time, InterpolationMode interpolationMode)
		{
			// Scales this sprite's own transform, not the menu instance.
			StartMove(transform, MoveTarget.Scale, transform.localScale, new Vector3(x, y, z), time, interpolationMode);
		}

		///	子の拡大率の設定：timeフレームで
		public void SetScale(string name, float x, float y, float z, int time, InterpolationMode interpolationMode)
		{
			GameObject go = GetGameObject(name);
			if (go != null)
			{
				StartMove(go.transform, MoveTarget.Scale, go.transform.localScale, new Vector3(x, y, z), time, interpolationMode);
			}
		}

		///	移動中か
		public bool IsPositionMoving(string name = null)
		{
			// A null name asks whether any position move queued by this sprite is still running,
			// including moves of children.
			return IsMoving(name == null ? null : GetGameObject(name).transform, MoveTarget.Position);
		}

		///	回転中か：回転は補間しない
		public bool IsRotating(string name = null)
		{
			return false;
		}

		///	拡大率の変化中か
		public bool IsScaling(string name = null)
		{
			return IsMoving(name == null ? null : GetGameObject(name).transform, MoveTarget.Scale);
		}

		///	描画レイヤーの設定
		public void SetRenderTarget(int layer, bool recursive)
		{
			// With recursive set, NGUITools.SetLayer also moves every child to the layer.
			// Otherwise only this object changes and its children keep their layers.
			if (recursive)
			{
				NGUITools.SetLayer(gameObject, layer);
			}
			else
			{
				gameObject.layer = layer;
			}
		}

		///	描画順の設定：メニューのパネルへ
		public void SetOrderLayer(int sortingOrder)
		{
			if (f_menu == null) return;
			// Inactive panels are included, so panels shown later already have the new order.
			foreach (UIPanel panel in f_menu.GetComponentsInChildren<UIPanel>(true))
			{
				panel.sortingOrder = sortingOrder;
			}
		}

		///	タッチを遮るコライダーの有効化
		public void EnableBoxCollider()
		{
			SetBoxCollider(true);
		}

		///	タッチを遮るコライダーの無効化
		public void DisableBoxCollider()
		{
			SetBoxCollider(false);
		}

		private void SetBoxCollider(bool enabled)
		{
			if (f_menu == null) return;
			// Inactive colliders are included, so the setting still holds when hidden parts are
			// shown later.
			foreach (BoxCollider box in f_menu.GetComponentsInChildren<BoxCollider>(true))
			{
				box.enabled = enabled;
			}
		}
	}
}
