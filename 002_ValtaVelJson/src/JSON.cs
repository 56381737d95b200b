using ValtaVel.Json;
// ReSharper disable UnusedMember.Local
// ReSharper disable UnusedParameter.Local
// ReSharper disable SuggestVarOrType_BuiltInTypes

namespace ValtaVel.Json {
	/// <summary>
	/// Callback that writes one value of type T to the given JsonWriter.
	/// </summary>
	public delegate void WriteDelegate<T> (JsonWriter writer, T value);
}
