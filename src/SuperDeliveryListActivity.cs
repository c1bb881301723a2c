namespace BelvaNex
{
    /// <summary>
    /// Список доставок по ключу списка ("pickup" или "delivery"); элемент открывает свои детали.
    /// </summary>
    public class SuperDeliveryListActivity : BaseDeliveryListActivity
    {
        public SuperDeliveryListActivity(string actionType)
            : base(typeof(BaseDeliveryDetailsActivity), actionType, actionType == "pickup" ? "ЗАБРАЛ" : "ДОСТАВИЛ")
        { }
    }
}
