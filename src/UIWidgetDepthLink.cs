/*
 * Sets this object's UIWidget depth and moves each linked widget to that depth plus its offset;
 * GetDepth reads back the base depth.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWidgetDepthLink: MonoBehaviour {

	private UIWidget widget;

	[SerializeField]
	private List<DepthOffset> _depthOffsetList;

	[System.Serializable]
	private class DepthOffset {
		public UIWidget widget;
		public int depthOffset;
	}

	private void Awake() {
		// SetDepth and GetDepth both use the widget cached here.
		widget = GetComponent<UIWidget>();
	}

	public void SetDepth (int depth) {

		widget.depth = depth;

		for(int i=0; i<_depthOffsetList.Count; i++) {
			_depthOffsetList[i].widget.depth = depth + _depthOffsetList[i].depthOffset;
		}
	}

	public int GetDepth () {
		return widget.depth;
	}

}
