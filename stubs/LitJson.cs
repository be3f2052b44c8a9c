// Stand-in for LitJson's JsonWriter and IJsonWrapper: only JsonMapperTypes.cs names them and nothing calls them, so they are empty.
namespace LitJson
{
	/// <summary>
	/// Empty here, while LitJson's JsonWriter has writing methods.
	/// </summary>
	public class JsonWriter { }

	public interface IJsonWrapper { }
}
