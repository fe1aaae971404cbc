// Stand-in for the Google2u plug-in's runtime interfaces (namespace Google2u), written from the
// game's generated sheets in src/Google2u, which implement them; nothing calls through them.
namespace Google2u
{
	public interface IGoogle2uDB
	{
	}

	public interface IGoogle2uRow
	{
	}
}
