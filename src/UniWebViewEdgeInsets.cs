using System;

/// <summary>
/// Holds a UIEdgeInsets setting for the webview.
/// </summary>
[Serializable]
public class UniWebViewEdgeInsets {
    /// <summary>
    /// Offset to the top.
    /// </summary>
    public int top;

    /// <summary>
    /// Offset to the left.
    /// </summary>
    public int left;

    /// <summary>
    /// Offset to the bottom.
    /// </summary>
    public int bottom;

    /// <summary>
    /// Offset to the right.
    /// </summary>
    public int right;


    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight) {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }

	/// <summary>
	/// Equal insets always get equal hashes, since only the sum is hashed; (1,2,3,4) and (4,3,2,1)
	/// both sum to 10 and share a hash.
	/// </summary>
	public override int GetHashCode() {
		return (this.top + this.left + this.bottom + this.right).GetHashCode();
	}

	public override bool Equals (object obj) {
		// The types must match exactly, so a subclass instance never equals a base instance.
		if (obj == null || this.GetType ()!=obj.GetType()) {
			return false;
		}
		UniWebViewEdgeInsets otherInsets = (UniWebViewEdgeInsets)obj;
		return this.top == otherInsets.top && this.left == otherInsets.left &&
		this.bottom == otherInsets.bottom && this.right == otherInsets.right;
	}
	
	public static bool operator == (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
		return object.Equals (inset1, inset2);
	}
	
	public static bool operator != (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
		return !object.Equals (inset1, inset2);
	}
}
