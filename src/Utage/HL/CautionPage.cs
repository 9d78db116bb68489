namespace Utage.HL
{
    /// <summary>
    /// Holds the scenario command that showed it (IsWait) until the page closes.
    /// </summary>
    public class CautionPage : UguiView
    {
        private AdvCommandSendMessageByName command;

        public void Show(AdvCommandSendMessageByName command)
        {
            command.IsWait = true;
            this.command = command;
            Open();
        }

        private void OnClose()
        {
            if (command != null)
            {
                command.IsWait = false;
                command = null;
            }
        }
    }
}
