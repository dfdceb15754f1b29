public interface IMenuButton
{
	void AndroidEscapeBack();
}
