/*
 * Editor tool that, once per enable, points every UISprite and UILabel under root at the given
 * atlas and font. It also adds depthAdd to their depths, then logs how many descendants it
 * visited.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UpdateUISprite : MonoBehaviour {
    public UIAtlas atlas;
    public UIFont font;

    public Transform root;
    public int depthAdd;
    // Use this for initialization
    void Update () {
        // Disabling first makes each enable run only once, so depths are not raised again every
        // frame; re-enabling adds depthAdd again.
        enabled = false;
        if (root == null) {
            Debug.LogError("must assigned exist root");
            return;
        }
        if (atlas == null) {
            Debug.LogError("must assigned UIAtlas first");
            return;
        }
        if (font == null) {
            Debug.LogError("must assigned UIFont first");
            return;
        }
        Debug.LogWarning("child count, " + searchChild(root));
    }

    // 递归，查找所有子物体(深度优先遍历)
    int searchChild(Transform trans) {
        int total = trans.childCount;
        // Counts all descendants: a root with two children, one of which has three, returns 2 + 3
        // = 5.
        int curTotal = total;
        Transform child = null;
        UISprite sprite = null;
        UILabel label = null;
        for (int i = total-1; i >= 0; i--) {
            child = trans.GetChild(i);
            if (child.childCount > 0) {
                curTotal += searchChild(child);
            }
            sprite = child.GetComponent<UISprite>();
            if (sprite != null) {
                sprite.atlas = atlas;
                sprite.depth += depthAdd;
            }
            label = child.GetComponent<UILabel>();
            if (label != null) {
                label.font = font;
                label.depth += depthAdd;
            }
        }
        return curTotal;
    }
}
