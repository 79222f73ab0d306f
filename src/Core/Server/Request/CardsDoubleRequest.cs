/*
 * A doubling request that sends the chosen card index when one is given.
 */
namespace Core.Server.Request {
    public sealed class CardsDoubleRequest : SlotRequest {
        int SelectedCard;

        public CardsDoubleRequest() : base("double") {SelectedCard = -1;}
        public CardsDoubleRequest(int selectedCard) : base("double") {SelectedCard = selectedCard;}
        
        public override void FillRequest(HttpRequest request) {
            base.FillRequest(request);
            // -1 means no card was chosen, so the parameterless constructor sends no card. Card 0
            // is sent as card=0.
            if(SelectedCard > -1)
            {
                request.AddParam(new HttpParam("card", SelectedCard));
            }
            
        }
    }
}
