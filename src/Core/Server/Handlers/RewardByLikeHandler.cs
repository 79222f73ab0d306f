/*
 * Claims or declines the like reward with GET and wraps the reply in RewardResponse. The path
 * depends on the request's reward flag, and the System value fills the last segment.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    public sealed class RewardByLikeHandler : BaseJsonHandler<RewardRequest, RewardResponse> {
        private const string REWARD_METHOD_URL    = "/mobile/bonus/like/{0}";
        private const string NO_REWARD_METHOD_URL = "/mobile/bonus/like/noReward/{0}";
            

        public RewardByLikeHandler(RewardRequest request) : base(request) {}

        public override string GetUrl() {
            // With RewardState true and System "vk", the URL is /mobile/bonus/like/vk. With
            // RewardState false, it is /mobile/bonus/like/noReward/vk.
            return string.Format(Request.RewardState ? REWARD_METHOD_URL : NO_REWARD_METHOD_URL,
                                 Request.System);
        }

        public override RequestType GetRequestType() {
            return RequestType.Get;
        }

        protected override RewardResponse Deserialize(JObject o) {
            return new RewardResponse(o);
        }
    }
}
