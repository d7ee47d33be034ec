namespace Tiinoo.DeviceConsole {
	/// <summary>
	/// Draws one item from the list.
	/// </summary>
	public interface ItemDrawer {

		/// <summary>
		/// Draw the item to debug window.
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="isOddRow">If set to <c>true</c> the item is in odd row in debug window.</param>
		/// <param name="isSelected">If set to <c>true</c> this item is selected.</param>
		void Draw(object item, bool isOddRow, bool isSelected);
	}
}
