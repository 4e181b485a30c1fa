/*
 * Title backdrop that opens the title menu, plays title music and swaps to the cleared artwork
 * once the CLEAR_STAGE5 condition is met; DoActionViewPrologue hides its texts and artwork when
 * the prologue starts.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonFramework;

public sealed class UITitleScene : BaseUI<E_UI_TYPE>
{
    [SerializeField] Image m_normalMainImage;
    [SerializeField] Image m_clearMainImage;

    public Text verText;
    public Text lisenceText;

    protected override void InitProcess()
    {
        // The normal artwork is the default; the cleared one is enabled only by the check in
        // OpenProcess.
        m_clearMainImage.enabled = false;
    }

    protected override void OpenProcess()
    {
        UIManager.Instance.OpenUI(E_UI_TYPE.UI_TITLE_MENU);

        SoundManager.Instance.PlayBGM(E_SOUND_NAME.BGM_TITLE);

        AlbumUserData data = AlbumUserData.GetByType(E_ALBUM_CONDITION_TYPE.CLEAR_STAGE5, 1);
        // A stored value above zero for the CLEAR_STAGE5 condition switches to the cleared
        // artwork.
        if(data.Value > 0)
        {
            m_normalMainImage.enabled = false;
            m_clearMainImage.enabled = true;
        }
    }

    protected override void CloseProcess()
    {

    }
    
    public void DoActionViewPrologue()
    {
        if (verText != null)
        {
            verText.gameObject.SetActive(false);
        }
        if (lisenceText != null)
        {
            lisenceText.gameObject.SetActive(false);
        }

        if (m_normalMainImage != null)
        {
            m_normalMainImage.gameObject.SetActive(false);
        }
        if (m_clearMainImage != null)
        {
            m_clearMainImage.gameObject.SetActive(false);
        }
    }
}
