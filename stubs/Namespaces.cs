// Stand-in namespaces that scripts import but use nothing from: DG.Tweening (the DOTween plug-in) and
// UnityEngine.SocialPlatforms (Unity's social API).
namespace DG.Tweening { }

namespace UnityEngine.SocialPlatforms { }
