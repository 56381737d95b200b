namespace ValtaVel.Json {
	/// <summary>
	/// The writer that a WriteDelegate writes its value to. No member of it is called in this
	/// part of the library.
	/// </summary>
	public class JsonWriter {
	}
}
