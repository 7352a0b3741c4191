// Stand-in for packages the scripts only import (DOTween, ArabicSupport, MThemes, Unity's EventSystems): empty namespaces.
namespace DG.Tweening {
    internal class ImportOnly { }
}

namespace ArabicSupport {
    internal class ImportOnly { }
}

namespace MThemesData {
    internal class ImportOnly { }
}

namespace UnityEngine.EventSystems {
    internal class ImportOnly { }
}
