public partial class ChatGUI
{
	private void Chat() { throw new System.NotImplementedException("Social issue"); }
}
