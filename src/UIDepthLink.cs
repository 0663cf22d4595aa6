/*
 * Sets the depth of this object's UIPanel and moves each linked panel to that depth plus its own
 * configured offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIDepthLink: MonoBehaviour {

	private UIPanel panel;

	[SerializeField]
	private List<DepthOffset> _depthOffsetList;

	[System.Serializable]
	private class DepthOffset {
		public UIPanel panel;
		public int depthOffset;
	}

	private void Awake() {
		panel = GetComponent<UIPanel>();
	}

	public void SetDepth (int depth) {

		panel.depth = depth;

		for(int i=0; i<_depthOffsetList.Count; i++) {
			// Each offset is relative to the new base depth: depth 10 with offset 2 gives 12.
			_depthOffsetList[i].panel.depth = depth + _depthOffsetList[i].depthOffset;
		}
	}

}
