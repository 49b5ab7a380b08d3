/*
 * Builds three fixed catalogues of field descriptors for Amazon order data: one for order headers,
 * one for order items and one for order payments. Each catalogue is a new ObservableCollection of
 * SolrovexGetElementDescription entries, set up with object and collection initializers. Every
 * entry gives a Key, a human-readable Description and a TypeName, and some entries also set IsType
 * or IsEssential. Keys use dots to nest: an entry marked IsType names a composite type, and the
 * entries that follow it reuse its Key as a prefix, such as "OrderTotal" followed by
 * "OrderTotal.CurrencyCode" and "OrderTotal.Amount". The methods hold no shared state and can be
 * called in any order.
 */
using System.Collections.ObjectModel;
using DalveDor;

namespace SolveTro {
    /// <summary>
    /// A static class with no fields, so nothing is cached between calls. Each factory method
    /// builds a new collection and new descriptor objects every time it runs. A caller can add,
    /// remove or edit entries in the collection it gets without changing what any other caller
    /// receives. Each Description is free text passed through unchanged, and nothing in this class
    /// parses it. Changing a Key or TypeName here changes the contract for every consumer of these
    /// lists, so edit keys with care, because other code may match them by exact string.
    /// </summary>
    public static class AmazonMapping {

        /// <summary>
        /// Returns the order-level field catalogue. Scalar fields use TypeName "string",
        /// "datetime", "int", "currency" or "boolean". Composite fields carry IsType = true and a
        /// type name such as "Address", "Money" or "PaymentExecutionDetailItem". IsEssential is set
        /// only on AmazonOrderId, PurchaseDate, OrderStatus, OrderTotal, OrderTotal.Amount,
        /// BuyerEmail and BuyerName. Entries that omit IsType or IsEssential keep whatever default
        /// SolrovexGetElementDescription gives those properties. The flags are set per entry, so
        /// OrderTotal.CurrencyCode is not marked essential even though its parent and its sibling
        /// Amount are.
        /// </summary>
        public static ObservableCollection<SolrovexGetElementDescription> CreateOrderHeaderFieldsList() {
            // The collection initializer adds entries in the order they are written, and
            // ObservableCollection keeps that order. Each composite entry therefore comes directly
            // before its children. Nesting can go more than one level deep. For example,
            // PaymentExecutionDetail (IsType, PaymentExecutionDetailItem) contains
            // PaymentExecutionDetail.Payment (IsType, Money), which contains
            // PaymentExecutionDetail.Payment.Amount (currency). The text before the last dot of a
            // child key always equals the Key of its enclosing entry. If you reorder entries or
            // insert one between a parent and its children, you break that adjacency for any
            // consumer that walks the list in sequence.
            return new ObservableCollection<SolrovexGetElementDescription>() {
                new SolrovexGetElementDescription() {
                    // AmazonOrderId is the first entry in this list and in the item and payment
                    // lists. It is the only key that appears in all three, and it is marked
                    // essential and typed "string" in each one. A header entry can therefore be
                    // matched by key to the item and payment entries for the same order. Keys are
                    // stored exactly as written, including the spelling "ShippingAddres". If you
                    // rename that parent key, you must also rename every "ShippingAddres." child
                    // key, or the prefix relation between the address entry and its fields no
                    // longer holds.
                    Key = "AmazonOrderId",
                    Description = "An Amazon - defined order identifier, in 3 - 7 - 7 format",
                    TypeName = "string",
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "SellerOrderId",
                    Description = "A seller-defined order identifier",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "PurchaseDate",
                    Description = "The date when the order was created",
                    TypeName = "datetime",
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "LastUpdateDate",
                    Description = "The date when the order was last updated. Note: LastUpdateDate is returned with an incorrect date for orders that were last updated before 2009 - 04 - 01",
                    TypeName = "datetime"
                },
                new SolrovexGetElementDescription() {
                    Key = "OrderStatus",
                    Description = "The current order status",
                    TypeName = "string",
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "FulfillmentChannel",
                    Description = "How the order was fulfilled: by Amazon(AFN) or by the seller(MFN)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "SalesChannel",
                    Description = "The sales channel of the first item in the order",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "OrderChannel",
                    Description = "The order channel of the first item in the order",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShipServiceLevel",
                    Description = "The shipment service level of the order",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingAddres",
                    Description = "The shipping address for the order",
                    TypeName = "Address",
                    IsType = true
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingAddres.Name",
                    Description = "The name (Shipment address)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingAddres.AddressLine1",
                    Description = "The street address (Shipment address)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingAddres.AddressLine2",
                    Description = "Additional street address information, if required (Shipment address)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingAddres.AddressLine3",
                    Description = "Additional street address information, if required (Shipment address)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingAddres.City",
                    Description = "The city (Shipment address)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingAddres.County",
                    Description = "The county (Shipment address)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingAddres.District",
                    Description = "The district (Shipment address)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingAddres.StateOrRegion",
                    Description = "The state or region (Shipment address)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingAddres.PostalCode",
                    Description = "The postal code (Shipment address)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingAddres.CountryCode",
                    Description = "The two-digit country code. In ISO 3166 - 1 - alpha 2 format (Shipment address)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingAddres.Phone",
                    Description = "The phone number (Shipment address)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "OrderTotal",
                    Description = "The total charge for the order",
                    TypeName = "Money",
                    IsType = true,
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "OrderTotal.CurrencyCode",
                    Description = "Three -digit currency code. In ISO 4217 format (Total)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "OrderTotal.Amount",
                    Description = "The currency amount (Total)",
                    TypeName = "currency",
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "NumberOfItemsShipped",
                    Description = "The number of items shipped",
                    TypeName = "int"
                },
                new SolrovexGetElementDescription() {
                    Key = "NumberOfItemsUnshipped",
                    Description = "The number of items unshipped",
                    TypeName = "int"
                },
                new SolrovexGetElementDescription() {
                    Key = "PaymentExecutionDetail",
                    Description = "Information about sub-payment methods for a Cash On Delivery (COD) order. A COD order is an order with PaymentMethod = COD. Contains one or more PaymentExecutionDetailItem response elements. Note: For a COD order that is paid for using one sub-payment method, one PaymentExecutionDetailItem response element is returned, with PaymentExecutionDetailItem/ PaymentMethod = COD.For a COD order that is paid for using multiple sub-payment methods, two or more PaymentExecutionDetailItem response elements are returned. Returned only for COD orders. Available only in China(CN) and Japan(JP).",
                    TypeName = "PaymentExecutionDetailItem",
                    IsType = true
                },
                new SolrovexGetElementDescription() {
                    Key = "PaymentExecutionDetail.Payment",
                    Description = "The amount paid using the sub-payment method indicated by the sibling PaymentMethod response element.",
                    TypeName = "Money",
                    IsType = true
                },
                new SolrovexGetElementDescription() {
                    Key = "PaymentExecutionDetail.Payment.CurrencyCode",
                    Description = "Three -digit currency code. In ISO 4217 format (PaymentExecutionDetail.Payment)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "PaymentExecutionDetail.Payment.Amount",
                    Description = "The amount paid using the sub-payment method indicated by the sibling PaymentMethod response element (PaymentExecutionDetail.Payment)",
                    TypeName = "currency"
                },
                new SolrovexGetElementDescription() {
                    Key = "PaymentExecutionDetail.PaymentMethod",
                    Description = "A sub - payment method for a COD order. PaymentMethod values: COD - Cash On Delivery.Available only in China(CN) and Japan(JP); GC - Gift Card.Available only in CN and JP;  PointsAccount - Amazon Points.Available only in JP. (PaymentExecutionDetail)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "PaymentMethod",
                    Description = "The main payment method of the order. PaymentMethod values: COD - Cash On Delivery.Available only in China(CN) and Japan(JP). CVS - Convenience Store.Available only in JP. Other - A payment method other than COD and CVS. Note: Orders with PaymentMethod = COD can be paid for using multiple sub-payment methods.Each sub-payment method is represented by a PaymentExecutionDetailItem object (Information about sub - payment methods for a Cash On Delivery(COD) order.A COD order is an order with PaymentMethod = COD.Contains one or more PaymentExecutionDetailItem response elements.Note: For a COD order that is paid for using one sub-payment method, one PaymentExecutionDetailItem response element is returned, with PaymentExecutionDetailItem/ PaymentMethod = COD.For a COD order that is paid for using multiple sub-payment methods, two or more PaymentExecutionDetailItem response elements are returned. Optional.Returned only for COD orders. Available only in China(CN) and Japan(JP).)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "MarketplaceId",
                    Description = "The anonymized identifier for the Marketplace where the order was placed.",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "BuyerEmail",
                    Description = "The anonymized e - mail address of the buyer",
                    TypeName = "string",
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "BuyerName",
                    Description = "The name of the buyer",
                    TypeName = "string",
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "ShipmentServiceLevelCategory",
                    Description = "The shipment service level category of the order. ShipmentServiceLevelCategory values: Expedited; FreeEconomy; NextDay; SameDay; SecondDay; Scheduled; Standard",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippedByAmazonTFM",
                    Description = "Indicates if the order was shipped by the Amazon Transportation for Merchants(Amazon TFM) service. Note: Amazon TFM is available only in China(CN).",
                    TypeName = "boolean"
                },
                new SolrovexGetElementDescription() {
                    Key = "TFMShipmentStatus",
                    Description = "The status of the Amazon TFM order.Returned only if ShippedByAmazonTFM = True.Note that even if ShippedByAmazonTFM = True, TFMShipmentStatus will not be returned if you have not yet created the shipment. TFMShipmentStatus values: PendingPickUp; LabelCanceled; PickedUp; AtDestinationFC; Delivered; RejectedByBuyer; Undeliverable; ReturnedToSeller. Note: Amazon TFM is available only in China(CN)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "CbaDisplayableShippingLabel",
                    Description = "A seller-customized shipment service level that is mapped to one of the four standard shipping settings supported by Checkout by Amazon(CBA).For more information, see the “Setting Up Flexible Shipping Options” topic of the Amazon Payments Help for your marketplace. Note: CBA is available only to sellers in the United States(US), the United Kingdom(UK), and Germany(DE)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "OrderType",
                    Description = "The type of the order. OrderType values: StandardOrder - An order that contains items for which you currently have inventory in stock; Preorder - An order that contains items with a release date that is in the future. Note: Preorder is a possible OrderType value only in Japan(JP)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "EarliestShipDate",
                    Description = "The start of the time period that you have committed to ship the order.In ISO 8601 date format. Returned only for Merchant Fulfillment Network(MFN) orders. Note: EarliestShipDate might not be returned for orders placed before February 1, 2013",
                    TypeName = "datetime"
                },
                new SolrovexGetElementDescription() {
                    Key = "LatestShipDate",
                    Description = "The end of the time period that you have committed to ship the order.In ISO 8601 date format. Returned for MFN and Amazon Fulfillment Network(AFN) orders. Note: LatestShipDate might not be returned for orders placed before February 1, 2013",
                    TypeName = "datetime"
                },
                new SolrovexGetElementDescription() {
                    Key = "EarliestDeliveryDate",
                    Description = "The start of the time period that you have commited to fulfill the order.In ISO 8601 date format. Returned only for MFN orders that do not have a PendingAvailability, Pending, or Canceled status.",
                    TypeName = "datetime"
                },
                new SolrovexGetElementDescription() {
                    Key = "LatestDeliveryDate",
                    Description = "The end of the time period that you have commited to fulfill the order. In ISO 8601 date format. Returned only for MFN orders that do not have a PendingAvailability, Pending, or Canceled status.",
                    TypeName = "datetime"
                },
                new SolrovexGetElementDescription() {
                    Key = "IsBusinessOrder",
                    Description = "Indicates that the order is an Amazon Business order.An Amazon Business order is an order where the buyer is a Verified Business Buyer and the seller is an Amazon Business Seller.Note that the Amazon Business Seller Program is available only in the US. For more information about the Amazon Business Seller Program, see the Amazon Business website. IsBusinessOrder values: true - The order is an Amazon Business order; false - The order is not an Amazon Business order",
                    TypeName = "boolean"
                },
                new SolrovexGetElementDescription() {
                    Key = "PurchaseOrderNumber",
                    Description = "The purchase order(PO) number entered by the buyer at checkout. Returned only for orders where the buyer entered a PO number at checkout.",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "IsPrime",
                    Description = "Indicates that the order is a seller - fulfilled Amazon Prime order. IsPrime values: true - The order is a seller - fulfilled Amazon Prime order. false - The order is not a seller - fulfilled Amazon Prime order",
                    TypeName = "boolean"
                },
                new SolrovexGetElementDescription() {
                    Key = "IsPremiumOrder",
                    Description = "Indicates that the order has a Premium Shipping Service Level Agreement. For more information about Premium Shipping orders, see \"Premium Shipping Options\" in the Seller Central Help for your marketplace. IsPremiumOrder values: true - The order is a Premium Shipping order; false - The order is not a Premium Shipping order.",
                    TypeName = "boolean"
                }
            };
        }







        /// <summary>
        /// Returns the per-item field catalogue. It uses the same Key, Description, TypeName,
        /// IsType and IsEssential conventions as the header list, but builds a separate collection
        /// of its own entries. IsEssential is set on AmazonOrderId, ASIN, OrderItemId, SellerSKU,
        /// Title, QuantityOrdered, QuantityShipped, ItemPrice and ItemPrice.Amount, which are the
        /// identifiers, quantities and price of an item. Composite entries here include
        /// BuyerCustomizedInfo, PointsGranted and a series of "Money" amounts covering prices,
        /// taxes, discounts and COD fees.
        /// </summary>
        public static ObservableCollection<SolrovexGetElementDescription>
                                    CreateOrderItemFieldsList() {
            // Most composite entries in this list follow one fixed three-entry pattern. A parent
            // has TypeName "Money" and IsType = true, followed by Parent.CurrencyCode typed
            // "string" and Parent.Amount typed "currency". For example, ShippingTax is followed by
            // ShippingTax.CurrencyCode and then ShippingTax.Amount. PointsGranted nests one level
            // deeper. Its child PointsGranted.PointsMonetaryValue is itself IsType with TypeName
            // "PointsMonetaryValue", and it carries its own CurrencyCode and Amount children. That
            // gives keys with three dot-separated segments, such as
            // PointsGranted.PointsMonetaryValue.Amount.
            return new ObservableCollection<SolrovexGetElementDescription>() {
                new SolrovexGetElementDescription() {
                    // This descriptor is a separate object from the AmazonOrderId entry in the
                    // header list, even though its Key, Description, TypeName and IsEssential are
                    // the same. Editing one does not affect the other. In the ItemPrice group only
                    // the parent and its Amount are marked essential, while ItemPrice.CurrencyCode
                    // is not. So a consumer that filters by IsEssential keeps the price amount but
                    // drops its currency code, the same way as with OrderTotal in the header list.
                    Key = "AmazonOrderId",
                    Description = "An Amazon - defined order identifier, in 3 - 7 - 7 format",
                    TypeName = "string",
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "ASIN",
                    Description = "The Amazon Standard Identification Number (ASIN) of the item",
                    TypeName = "string",
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "OrderItemId",
                    Description = "An Amazon - defined order item identifier",
                    TypeName = "string",
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "SellerSKU",
                    Description = "The seller SKU of the item",
                    TypeName = "string",
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "BuyerCustomizedInfo",
                    Description = "Buyer information for custom orders from the Amazon Custom program",
                    TypeName = "BuyerCustomizedInfo",
                    IsType = true
                },
               new SolrovexGetElementDescription() {
                    Key = "BuyerCustomizedInfo.InvoiceRequirement",
                    Description = "The invoice requirement information. InvoiceRequirement values: Individual - Buyer requested a separate invoice for each order item in the order; Consolidated – Buyer requested one invoice to include all of the order items in the order; MustNotSend – Buyer did not request an invoice",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "BuyerCustomizedInfo.BuyerSelectedInvoiceCategory",
                    Description = "Invoice category information selected by the buyer at the time the order was placed",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "BuyerCustomizedInfo.InvoiceTitle",
                    Description = "The buyer - specified invoice title",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "BuyerCustomizedInfo.InvoiceInformation",
                    Description = "The invoice information. InvoiceInformation values: NotApplicable - Buyer did not request an invoice; BuyerSelectedInvoiceCategory –Amazon recommends using the BuyerSelectedInvoiceCategory value returned by this operation for the invoice category on the invoice; ProductTitle – Amazon recommends using the product title for invoice category on the invoice",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "Title",
                    Description = "The name of the item",
                    TypeName = "string",
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "QuantityOrdered",
                    Description = "The number of items in the order",
                    TypeName = "int",
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "QuantityShipped",
                    Description = "The number of items shipped",
                    TypeName = "int",
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "PointsGranted",
                    Description = "The number and value of Amazon Points granted with the purchase of an item (available only in Japan). Note: PointsGranted is a response element only in Japan(JP). Optional.Returned only if Amazon Points were granted with the purchase of an item.For more information about the Amazon Points program in Japan, see the Seller Central Help(JP).",
                    TypeName = "PointsGranted",
                    IsType = true
                },
                new SolrovexGetElementDescription() {
                    Key = "PointsGranted.PointsNumber",
                    Description = "The number of Amazon Points granted with the purchase of an item(available only in Japan, Returned only if Amazon Points were granted with the purchase of an item.For more information about the Amazon Points program in Japan, see the Seller Central Help(JP))",
                    TypeName = "int"
                },
                new SolrovexGetElementDescription() {
                    Key = "PointsGranted.PointsMonetaryValue",
                    Description = "The monetary value of the Amazon Points granted",
                    TypeName = "PointsMonetaryValue",
                    IsType = true
                },
                new SolrovexGetElementDescription() {
                    Key = "PointsGranted.PointsMonetaryValue.CurrencyCode",
                    Description = "Value of Amazon Points granted. Three -digit currency code. In ISO 4217 format",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "PointsGranted.PointsMonetaryValue.Amount",
                    Description = "Value of Amazon Points granted. Amount",
                    TypeName = "currency"
                },
                new SolrovexGetElementDescription() {
                    Key = "ItemPrice",
                    Description = "The selling price of the order item. Note that an order item is an item and a quantity. This means that the value of ItemPrice is equal to the selling price of the item multiplied by the quantity ordered. Note that ItemPrice excludes ShippingPrice and GiftWrapPrice. For a more detailed explanation of an order item, see What you should know about the Orders API section. ",
                    TypeName = "Money",
                    IsType = true,
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "ItemPrice.CurrencyCode",
                    Description = "Three -digit currency code. In ISO 4217 format. (ItemPrice)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ItemPrice.Amount",
                    Description = "Amount. (ItemPrice)",
                    TypeName = "currency",
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingPrice",
                    Description = "The shipping price of the item",
                    TypeName = "Money",
                    IsType = true
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingPrice.CurrencyCode",
                    Description = "Three -digit currency code. In ISO 4217 format (ShippingPrice)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingPrice.Amount",
                    Description = "Amount (ShippingPrice)",
                    TypeName = "currency"
                },
                new SolrovexGetElementDescription() {
                    Key = "GiftWrapPrice",
                    Description = "The gift wrap price of the item",
                    TypeName = "Money",
                    IsType = true
                },
                new SolrovexGetElementDescription() {
                    Key = "GiftWrapPrice.CurrencyCode",
                    Description = "Three -digit currency code. In ISO 4217 format. The tax on the gift wrap price (GiftWrapPrice)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "GiftWrapPrice.Amount",
                    Description = "Amount. The tax on the gift wrap price (GiftWrapPrice)",
                    TypeName = "currency"
                },
                new SolrovexGetElementDescription() {
                    Key = "ItemTax",
                    Description = "The tax on the item price",
                    TypeName = "Money",
                    IsType = true
                },
                new SolrovexGetElementDescription() {
                    Key = "ItemTax.CurrencyCode",
                    Description = "Three -digit currency code. In ISO 4217 format. The tax on the item pricem (ItemTax)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ItemTax.Amount",
                    Description = "Amount. The tax on the item price (ItemTax)",
                    TypeName = "currency"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingTax",
                    Description = "The tax on the shipping price",
                    TypeName = "Money",
                    IsType = true
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingTax.CurrencyCode",
                    Description = "Three -digit currency code. In ISO 4217 format (ShippingTax)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingTax.Amount",
                    Description = "Amount. The tax on the shipping price (ShippingTax)",
                    TypeName = "currency"
                },
                new SolrovexGetElementDescription() {
                    Key = "GiftWrapTax",
                    Description = "The tax on the gift wrap price",
                    TypeName = "Money",
                    IsType = true
                },
                new SolrovexGetElementDescription() {
                    Key = "GiftWrapTax.CurrencyCode",
                    Description = "Three -digit currency code. In ISO 4217 format (GiftWrapTax)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "GiftWrapTax.Amount",
                    Description = "Amount (GiftWrapTax)",
                    TypeName = "currency"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingDiscount",
                    Description = "The discount on the shipping price",
                    TypeName = "Money",
                    IsType = true
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingDiscount.CurrencyCode",
                    Description = "Three -digit currency code. In ISO 4217 format (ShippingDiscount)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ShippingDiscount.Amount",
                    Description = "Amount. The discount on the shipping price (ShippingDiscount)",
                    TypeName = "currency"
                },
                new SolrovexGetElementDescription() {
                    Key = "PromotionDiscount",
                    Description = "The total of all promotional discounts in the offer",
                    TypeName = "Money",
                    IsType = true
                },
                new SolrovexGetElementDescription() {
                    Key = "PromotionDiscount.CurrencyCode",
                    Description = "Three -digit currency code. In ISO 4217 format (PromotionDiscount)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "PromotionDiscount.Amount",
                    Description = "Amount (PromotionDiscount)",
                    TypeName = "currency"
                },
                new SolrovexGetElementDescription() {
                    Key = "CODFee",
                    Description = "The fee charged for COD service. Note: CODFee is a response element only in Japan(JP).",
                    TypeName = "Money",
                    IsType = true
                },
                new SolrovexGetElementDescription() {
                    Key = "CODFee.CurrencyCode",
                    Description = "Three -digit currency code. In ISO 4217 format (CODFee)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "CODFee.Amount",
                    Description = "Amount (CODFee)",
                    TypeName = "currency"
                },
                new SolrovexGetElementDescription() {
                    Key = "CODFeeDiscount",
                    Description = "The discount on the COD fee. Note: CODFeeDiscount is a response element only in Japan(JP)",
                    TypeName = "Money",
                    IsType = true
                },
                new SolrovexGetElementDescription() {
                    Key = "CODFeeDiscount.CurrencyCode",
                    Description = "Three -digit currency code. In ISO 4217 format (CODFeeDiscount)",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "CODFeeDiscount.Amount",
                    Description = "Amount (CODFeeDiscount)",
                    TypeName = "currency"
                },
                new SolrovexGetElementDescription() {
                    Key = "GiftMessageText",
                    Description = "A gift message provided by the buyer",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "GiftWrapLevel",
                    Description = "The gift wrap level specified by the buyer",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "InvoiceData.InvoiceRequirement",
                    Description = "Invoice information(available only in China): The invoice requirement information. InvoiceRequirement values: Individual - Buyer requested a separate invoice for each order item in the order; Consolidated – Buyer requested one invoice to include all of the order items in the order; MustNotSend – Buyer did not request an invoice",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "InvoiceData.BuyerSelectedInvoiceCategory",
                    Description = "Invoice information(available only in China): Invoice category information selected by the buyer at the time the order was placed",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "InvoiceData.InvoiceTitle",
                    Description = "Invoice information(available only in China): The buyer-specified invoice title",
                    TypeName = "string"
                },
               new SolrovexGetElementDescription() {
                    Key = "InvoiceData.InvoiceInformation",
                    Description = "Invoice information(available only in China): The invoice information. InvoiceInformation values: NotApplicable - Buyer did not request an invoice; BuyerSelectedInvoiceCategory –Amazon recommends using the BuyerSelectedInvoiceCategory value returned by this operation for the invoice category on the invoice; ProductTitle – Amazon recommends using the product title for invoice category on the invoice.",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ConditionNote",
                    Description = "The condition of the item as described by the seller",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ConditionId",
                    Description = "The condition of the item. ConditionId values: New; Used; Collectible; Refurbished; Preorder; Club",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ConditionSubtypeId",
                    Description = "The subcondition of the item. ConditionSubtypeId values: New; Mint; Very Good; Good; Acceptable; Poor; Club; OEM; Warranty; Refurbished Warranty; Refurbished; Open Box; Any; Other",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ScheduledDeliveryStartDate",
                    Description = "The start date of the scheduled delivery window in the time zone of the order destination.In ISO 8601 date format. Note: Scheduled delivery is available only in Japan(JP). Optional.Only returned if the order is a scheduled delivery",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "ScheduledDeliveryEndDate",
                    Description = "The end date of the scheduled delivery window in the time zone of the order destination.In ISO 8601 date format. Note: Scheduled delivery is available only in Japan(JP). Optional.Only returned if the order is a scheduled delivery",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "PriceDesignation",
                    Description = "Indicates that the selling price is a special price that is available only for Amazon Business orders.Note that the Amazon Business Seller Program is available only in the US.For more information about the Amazon Business Seller Program, see the Amazon Business website. PriceDesignation values: BusinessPrice - A special price that is available only for Amazon Business orders; Optional.Returned only for order items from orders with IsBusinessOrder = true",
                    TypeName = "string"
                }
            };
        }




        /// <summary>
        /// Returns the smallest catalogue, for payment records. It has an order identifier, a
        /// Payment composite with CurrencyCode and Amount children, and a PaymentMethod string.
        /// IsEssential is set on AmazonOrderId, Payment, Payment.Amount and PaymentMethod. Like the
        /// other factories, it builds new descriptor objects on every call, so changes a caller
        /// makes to the returned collection stay local to that caller.
        /// </summary>
        public static ObservableCollection<SolrovexGetElementDescription>
                                CreateOrderPaymentFieldsList() {

            // Here Payment is declared with TypeName "PointsMonetaryValue". The header list's
            // PaymentExecutionDetail.Payment entry uses "Money" instead. Code that compares
            // TypeName strings across lists will treat the two as different types, even though
            // both have CurrencyCode and Amount children. The keys in this list have no
            // PaymentExecutionDetail prefix, so "PaymentMethod" here matches the header's
            // top-level PaymentMethod key by string, not its PaymentExecutionDetail.PaymentMethod
            // entry.
            return new ObservableCollection<SolrovexGetElementDescription>() {
                new SolrovexGetElementDescription() {
                    // As in the other two lists, AmazonOrderId comes first and is essential. It
                    // lets each payment record be matched to its order header, and it can appear
                    // on more than one payment record for the same order.
                    Key = "AmazonOrderId",
                    Description = "An Amazon - defined order identifier, in 3 - 7 - 7 format",
                    TypeName = "string",
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "Payment",
                    Description = "The amount paid using the sub-payment method indicated by the sibling PaymentMethod response element",
                    TypeName = "PointsMonetaryValue",
                    IsType = true,
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "Payment.CurrencyCode",
                    Description = "The amount paid using the sub-payment method indicated by the sibling PaymentMethod response element. Three -digit currency code. In ISO 4217 format",
                    TypeName = "string"
                },
                new SolrovexGetElementDescription() {
                    Key = "Payment.Amount",
                    Description = "The amount paid using the sub-payment method indicated by the sibling PaymentMethod response element. Amount",
                    TypeName = "currency",
                    IsEssential = true
                },
                new SolrovexGetElementDescription() {
                    Key = "PaymentMethod",
                    Description = "A sub-payment method for a COD order. PaymentMethod values: COD - Cash On Delivery.Available only in China(CN) and Japan(JP). GC - Gift Card.Available only in CN and JP. PointsAccount - Amazon Points.Available only in JP.",
                    TypeName = "string",
                    IsEssential = true
                }
            };
        }

    }
}
