/*
 * Holds control modules in list order and keeps each module's Index equal to its position after
 * adds and removes.
 */
using System.Collections;
using System;

namespace DiagnoseFramework
{
	public class ControlModules: CollectionBase
	{
		public void Add(IControlModule controlModule)
		{
			List.Add(controlModule); 
			controlModule.Index = List.IndexOf(controlModule);
		}

		public void Remove(int index)
		{
			// An out-of-range index is ignored; otherwise later items shift down one place and are
			// renumbered.
			if (index > Count - 1 || index <0)
				return ;

			List.RemoveAt(index);
			for (int i = index; i < Count; i++)
				((IControlModule)List[i]).Index = i;
		}

		public ControlModule Item(int index)
		{
			return ((ControlModule)List[index]);
		}
	}
}
