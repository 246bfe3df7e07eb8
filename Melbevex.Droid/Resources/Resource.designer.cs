#pragma warning disable 1591

namespace Melbevex.Droid
{
public partial class Resource {
public partial class Style {
static Style()
{
global::Android.Runtime.ResourceIdManager.UpdateIdValues();
}

private Style() {
}
}

public partial class Xml {
static Xml()
{
global::Android.Runtime.ResourceIdManager.UpdateIdValues();
}

// aapt resource value: 0x7f080000
public const int provider_paths = 2131230720;

private Xml() {
}
}
}
}
