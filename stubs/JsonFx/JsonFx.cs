// Stand-in for the JsonFx library: the scripts only import its namespace, which needs one type to exist in the assembly.
namespace JsonFx.Json { class JsonReader { } }
