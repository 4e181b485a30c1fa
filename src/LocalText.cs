/*
 * On Start, replaces the attached Text with the LocalTbl entry for m_localID; an unset ID or a
 * missing entry leaves the authored text.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonFramework;

[RequireComponent(typeof(Text))]
public class LocalText : MonoBehaviour
{
  [SerializeField] private int m_localID = Definition.NULL_VALUE;

  private void Start()
  {
    if( m_localID != Definition.NULL_VALUE )
    {
      var localData = LocalTbl.Instance.GetData( m_localID );

      if( localData != null )
      {
        GetComponent<Text>().text = localData.Text;
      }
    }
  }
}
