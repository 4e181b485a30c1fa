/*
 * Table rows keyed by UI type, giving each UI's group, the scenes it belongs to, and its bundle
 * and resource names.
 */
using UnityEngine;
using CommonFramework;

public class UITblData
{
  [CSVTableKeyProperty]                                public E_UI_TYPE ui_type { get; private set; }
  public E_UI_GROUP ui_group { get; private set; }
  public E_SCENE_INDEX[] scene_index { get; private set; }
  public string bundle_name { get; private set; }
  public string resource_name { get; private set; }
}

public sealed class UITbl : BaseTbl<UITblData>
{

}
