/*
 * A debug scene that draws five buttons and, on a click, opens the dialogue UI for the matching
 * dialogue type. Whenever the inspector's stage number has changed since the last click, it
 * reloads the stage info first.
 */
using CommonFramework;
using UnityEngine;


public sealed class DialogueTestSceneMain : BaseSceneMain {

    private UIDialogue m_uiDialogue = null;

    [SerializeField]
    private int m_currentStageNumber = 1;


    /// <summary>
    /// Starts at -9999, so the first OpenDialogue call reinitialises stage info unless the stage
    /// number is also -9999.
    /// </summary>
    private int m_prevStageNumber = -9999;
    public override void EnterScene() {
        
    }

    public override void ExitScene() {
        
    }

    private void OpenDialogue(E_DIALOGUE_TYPE dialogueType) {

        if( m_prevStageNumber != m_currentStageNumber ) {
            m_prevStageNumber = m_currentStageNumber;
            // The stage number is one-based, while SetCurrentStage receives it minus one. For
            // example, stage 1 is passed as 0.
            PlayManager.Instance.SetCurrentStage(m_currentStageNumber-1);
            PlayManager.Instance.InitStageInfo();
            
        }


        // Closes the dialogue opened by the previous click before the new one is opened.
        if (m_uiDialogue != null) {
            m_uiDialogue.Close();
        }
        
        m_uiDialogue = (UIDialogue)DontDestroyGameObjectSingleton<UIManager>.Instance.OpenUI( E_UI_TYPE.UI_DIALOGUE );

        m_uiDialogue.OpenDialgoue(dialogueType);
    }

   

    void OnGUI() {

        // Casts 1 through 5 to E_DIALOGUE_TYPE. The buttons are 150 wide and sit side by side, so
        // button i starts at x = (i-1)*150+10; the third starts at 310.
        for (int i = 1; i <= 5; i++) {
            var dialogueType = ((E_DIALOGUE_TYPE)i);

            if (GUI.Button(new Rect((i - 1) * 150 + 10, 10f, 150, 50), dialogueType.ToString() )) {
                OpenDialogue(dialogueType);
            }

        }




    }



}
