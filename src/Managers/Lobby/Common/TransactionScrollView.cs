/*
 * Lets ScrollViewHelper fill TransactionElement rows with TransactionData items through the row's
 * MappingData.
 */
using Assets.Scripts.Models.Common;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class TransactionScrollView : ScrollViewHelper<TransactionElement, TransactionData>
    {
        public override void MappingElement(TransactionElement element, TransactionData data)
        {
            element.MappingData(data);
        }
    }
}
