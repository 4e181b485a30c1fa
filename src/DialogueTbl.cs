/*
 * Table of dialogue lines indexed after loading by stage id and then by the Type text, so a scene
 * can fetch all lines of one kind for its stage.
 */
using System.Collections.Generic;
using CommonFramework;


public sealed class DialogueTbl : BaseTbl<Dialogue>
{
    Dictionary<int, Dictionary<string, List<Dialogue>>> m_stageDict = new Dictionary<int, Dictionary<string, List<Dialogue>>>();

    public static DialogueTbl Instance
    {
        get
        {
            return ClassSingleton<TableManager>.Instance.GetTbl<DialogueTbl>();
        }
    }

    protected override void PostProcessLoad()
    {
        foreach (Dialogue eachDialogue in m_dataDict.Values) {
            if (m_stageDict.ContainsKey(eachDialogue.StageId) == false) {
                m_stageDict.Add(eachDialogue.StageId, new Dictionary<string, List<Dialogue>>());
            }

            if (m_stageDict[eachDialogue.StageId].ContainsKey(eachDialogue.Type) == false) {
                m_stageDict[eachDialogue.StageId].Add(eachDialogue.Type, new List<Dialogue>());
            }
            m_stageDict[eachDialogue.StageId][eachDialogue.Type].Add(eachDialogue);
        }
    } 

    public List<Dialogue> GetDialogueList(int stageID, E_DIALOGUE_TYPE dialogueType)
    {
        string l_type = dialogueType.ToString();
        // The Type column is matched against the enum name, so ENDING matches
        // E_DIALOGUE_TYPE.ENDING. A missing stage or type returns null rather than an empty list,
        // and a match returns the stored list itself.
        if (m_stageDict.ContainsKey(stageID) && m_stageDict[stageID].ContainsKey(l_type))
        {
            return m_stageDict[stageID][l_type];
        }
        return null;
    }
}
