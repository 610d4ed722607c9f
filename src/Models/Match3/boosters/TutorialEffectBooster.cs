using System.Collections.Generic;

namespace Assets.Core.Models.Match3.boosters
{
    /// <summary>The tutorial's booster: it runs on the map from its creation.</summary>
    public class TutorialEffectBooster : StateOnCooldownBooster
    {
        public TutorialEffectBooster(Match3Map map, string id, Dictionary<string, object> descrNode) : base(map, id, descrNode)
        {
            Run();
        }
    }
}
