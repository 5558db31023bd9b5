/*
 * Event data naming which wheel changed and which of its items is now selected, both fixed at
 * construction.
 */
namespace Valvonix.WheelPickerCore
{
    using System;

    public class WheelChangedEventArgs : EventArgs
    {
	    public int WheelIndex { get; }
	    public int SelectedItemIndex { get; }

        		public WheelChangedEventArgs(int wheelIndex, int selectedItemIndex)
		{
			this.WheelIndex = wheelIndex;
			this.SelectedItemIndex = selectedItemIndex;
		}
    }
}
