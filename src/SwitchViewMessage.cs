/*
 * Message object that carries only the name of a view.
 */
namespace GalmeVik
{
	public class SwitchViewMessage
	{
		public string ViewName { get; set; }
	}
}
