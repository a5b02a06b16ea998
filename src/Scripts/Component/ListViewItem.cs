/*
 * Concrete list row component whose setLabel overrides only call the base versions.
 */
using UnityEngine;

public class ListViewItem : ListViewBaseItem
{

	public override void setLabel(string _param_name, int val)
	{
		base.setLabel(_param_name, val);
	}

	public override void setLabel(string _param_name, string val)
	{
		base.setLabel(_param_name, val);
	}

	public override void setLabel(string _param_name, float val)
	{
		base.setLabel(_param_name, val);
	}
}
