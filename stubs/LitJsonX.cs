// Stand-in for LitJsonX's JsonWriter and IJsonWrapper: only JsonMapperTypes.cs names them and nothing calls them, so they are empty.
namespace LitJsonX
{
	public class JsonWriter { }

	public interface IJsonWrapper { }
}
