/*
 * Rename dialog UI. Tapping the dark background plays a sound and asks to close. The OK button
 * sends the input text through ReNameSignal without checking it and leaves all validation to the
 * mediator.
 */
using BelriLix;
using MonoEngine;
using UnityEngine;
using UnityEngine.UI;

namespace CellWar
{
    public class ReNameView : UIViewBase
    {
        private InputField m_inputText;

        protected override void Awake()
        {
            base.Awake();
            m_inputText = transform.Find("InputField").GetComponent<InputField>();
            EventTriggerListener.Get(transform.Find("BlackBG")).onClick = (GameObject a, UnityEngine.EventSystems.PointerEventData b) => { ReturnEvent(); };
            EventTriggerListener.Get(transform.Find("OkBtn")).onClick = (GameObject a, UnityEngine.EventSystems.PointerEventData b) => { OnClickOkBtn(); };
        }

        private void ReturnEvent()
        {
            Singleton<MusicManager>.Instance.PlayAudio("Audio_Ui_Out");
            Singleton<ReNameSignal>.Instance.CloseViewSignal.Dispatch();
        }

        private void OnClickOkBtn()
        {
            Singleton<MusicManager>.Instance.PlayAudio("Audio_UI_Click");
            string str = m_inputText.text;
            // The text goes out as typed, so empty or spaced input reaches the mediator, which
            // rejects it with a tip.
            Singleton<ReNameSignal>.Instance.SendRenameSignal.Dispatch(str);
        }
    }
}
