/*
 * Stacks overlay content such as dialogs, each inside its own wrapper panel made from
 * ChildPanelPrefab. It keeps the NGUI panel depths ordered so that later additions draw above
 * earlier ones. AddChild instantiates the prefab and records the wrapper; Update destroys the
 * wrapper of any child that was destroyed or deactivated. Both paths then renumber the depths.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;

public class OverlayController : ObservableMonoBehaviour
{
	public UIPanel ChildPanelPrefab;

	List<OverlayChild> mOverlayChildren = new List<OverlayChild>();
	
	public IEnumerable<GameObject> Children
	{
        get { return mOverlayChildren.Select(x => x.Child) ; }
	}
	
	class OverlayChild
	{
		public UIPanel Panel;
		public GameObject Child;
		public List<UIPanel> ChildPanels;
		public bool Removed;
	}
	
	public GameObject AddChild(GameObject prefab, bool coverUI = true)
	{
		// The prefab is activated only while copying, so the copy and its panels start active, and
		// then it is set back to its own state.
		var isActive = prefab.activeSelf;
		prefab.SetActive(true);
		
		var panel = NGUITools.AddChild(gameObject, ChildPanelPrefab.gameObject).GetComponent<UIPanel>();
		var obj = NGUITools.AddChild(panel.gameObject, prefab);
		// Sorted by depth, so the first and last entries give the lowest and highest inner depths
		// that RefreshChildrenDepth uses.
		var panels = obj.GetComponentsInChildren<UIPanel>().OrderBy(x=>x.depth).ToList();
		panel.name = "OverlayChildPanel";
		obj.name = prefab.name;
		
		NGUITools.SetLayer(panel.gameObject, gameObject.layer);
		
		UIWidget cover = null;
		if (coverUI)
		{
			// The widget sits at depth -99, anchored to the root and given a collider, so taps do
			// not reach the UI beneath the overlay.
			cover = NGUITools.AddWidget<UIWidget>(panel.gameObject);
			cover.depth = -99;
			cover.SetAnchor(cover.root.gameObject);
			NGUITools.AddWidgetCollider(cover.gameObject);
		}
		
		panel.gameObject.SetActive(true);
		prefab.SetActive(isActive);
		
		var overlayChild = new OverlayChild { Panel = panel, Child = obj, ChildPanels = panels, Removed = false };
		mOverlayChildren.Add(overlayChild);
		
		RefreshChildrenDepth();
		
		return obj;
	}
	
	public override void Update ()
	{
		// Entries are only marked inside the loop and are removed afterwards with RemoveAll,
		// because removing while enumerating would throw.
		foreach (var child in mOverlayChildren)
		{
			if (child.Child == null || !child.Child.activeSelf)
			{
				Destroy(child.Panel.gameObject);
				child.Removed = true;
			}
		}
		var removedCount = mOverlayChildren.RemoveAll(x => x.Removed);
		
		if (removedCount > 0)
			RefreshChildrenDepth();
	}
	
	void RefreshChildrenDepth()
	{
		var depth = 0;
		foreach (var child in mOverlayChildren)
		{
			// A child without inner panels takes a single depth slot.
			if (child.ChildPanels.Count == 0)
			{
				child.Panel.depth = depth;
				depth++;
			}
			else
			{
				var basedepth = child.Panel.depth;
				var offset = child.ChildPanels[0].depth - basedepth;
				var endPanelDepth = child.ChildPanels[child.ChildPanels.Count -1].depth - basedepth;
				if (offset > 0)
					offset = 0;
				
				// Depths stay relative to the wrapper. For example, with the wrapper at 0, inner
				// panels at 2 and 5 and a running depth of 3: offset is 2, clamped to 0, and the
				// end is 5. The wrapper becomes 3, the inner panels become 5 and 8, and the next
				// child starts at 9.
				child.Panel.depth = depth - offset;
				for (int i=0; i<child.ChildPanels.Count; i++)
					child.ChildPanels[i].depth = child.ChildPanels[i].depth + depth - offset - basedepth;
				
				depth += endPanelDepth - offset + 1;
			}
		}
	}
}
