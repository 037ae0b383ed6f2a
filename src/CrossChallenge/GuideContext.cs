/*
 * Empty base for the data passed to a guide's Show; subclasses add fields.
 */
namespace CrossChallenge
{
	public class GuideContext
	{
	}
}
