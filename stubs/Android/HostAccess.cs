// Stand-in seam, not an Android API: the console host (stubs/AndroidHost) reads the stand-in's view and dialog state
// (what a person would see on the screen) through internal members.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("AndroidHost")]
[assembly: InternalsVisibleTo("TeeChart")]
