/*
 * Read-only queries for the current member's purchase documents, orders, credit and discounts.
 * Each query is one POST to a code-unit endpoint carrying the customer number from
 * Helpers.Settings, and some add the language setting. Most answers carry JSON text in
 * return_value, deserialized into the model type. The fiscal-year start is plain date text
 * instead. Nothing is cached, so every call goes to the service again.
 */
using ObroTra.Interfaces;
using ObroTra.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;

namespace ObroTra.Services
{
    public class PurchaseService : IPurchaseService
    {
        private readonly IRequestProvider _requestProvider;

        public PurchaseService(IRequestProvider requestProvider)
        {
            _requestProvider = requestProvider;
        }

        /// <summary>
        /// The member's purchase documents (invoices and credit memos).
        /// </summary>
        public async Task<ObservableCollection<SalesHeader>> GetCurrentSalesHeaderAsync()
        {
            // Customer number and language are sent, as in the other list queries that return text
            // for display.
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo,
                pLanguage = Helpers.Settings.CultureInfo
            };

            // The headers come back as JSON text in return_value and are deserialized into a
            // bindable collection.
            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetSalesHeaders", codeUnitRequest);
            var salesHeaders = JsonConvert.DeserializeObject<ObservableCollection<SalesHeader>>(result.return_value);

            return salesHeaders;
        }

        public async Task<ObservableCollection<SalesLine>> GetCurrentSalesLinesAsync(string documentType, string documentNo)
        {
            // documentType and documentNo are passed through unchanged. Together with the customer
            // number they select one document's lines.
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo,
                pDocumentType = documentType,
                pDocumentNo = documentNo,
                pLanguage = Helpers.Settings.CultureInfo
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetSalesLines", codeUnitRequest);
            var salesLines = JsonConvert.DeserializeObject<ObservableCollection<SalesLine>>(result.return_value);

            return salesLines;
        }

        /// <summary>
        /// Documents of every customer the company member is billed for; the view model totals them
        /// per customer.
        /// </summary>
        public async Task<ObservableCollection<SalesHeader>> GetCurrentSalesHeaderCompanyAsync()
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo,
                pLanguage = Helpers.Settings.CultureInfo
            };

            // The request is the same as for the member's own documents; only the endpoint
            // differs, and it returns headers across the billed customers.
            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetSalesHeadersCompany", codeUnitRequest);
            var salesHeaders = JsonConvert.DeserializeObject<ObservableCollection<SalesHeader>>(result.return_value);

            return salesHeaders;
        }

        /// <summary>
        /// Open sales orders, among them the ones made from the cart for pick-up.
        /// </summary>
        public async Task<ObservableCollection<SalesHeader>> GetCurrentSalesOrderAsync()
        {
            // The customer number and language are sent to the GetSalesOrders code unit.
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo,
                pLanguage = Helpers.Settings.CultureInfo
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetSalesOrders", codeUnitRequest);
            var salesHeaders = JsonConvert.DeserializeObject<ObservableCollection<SalesHeader>>(result.return_value);

            return salesHeaders;
        }

        /// <summary>
        /// Credit limit and payment terms with the open documents that use the credit.
        /// </summary>
        public async Task<Credit> GetCurrentCreditLimitAsync()
        {
            // This request carries the customer number only, without a language.
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetCreditLimit", codeUnitRequest);
            // The credit answer is deserialized from return_value into a single Credit object.
            var credit = JsonConvert.DeserializeObject<Credit>(result.return_value);

            return credit;
        }

        public async Task<CreditUpdated> GetCurrentCreditUpdatedLimitAsync()
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo
            };

            // This uses the same customer-only request as the credit limit call but a different
            // endpoint and result model.
            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetCreditUpdatedLimit", codeUnitRequest);
            var creditUpdated = JsonConvert.DeserializeObject<CreditUpdated>(result.return_value);

            return creditUpdated;
        }

        public async Task<Discount> GetCurrentDiscountsAsync()
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo,
                pLanguage = Helpers.Settings.CultureInfo
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetDiscounts", codeUnitRequest);
            // The discounts come back as one Discount object rather than a list.
            var discount = JsonConvert.DeserializeObject<Discount>(result.return_value);

            return discount;
        }

        /// <summary>
        /// The service answers the date as plain text, read with the invariant culture.
        /// </summary>
        public async Task<DateTime> GetFiscalYearStartingDate()
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetFiscalYearStartingDate", codeUnitRequest);
            // Parsing with the invariant culture gives the same result whatever the device's
            // culture. Slash dates are read month first, and text that is not a date throws
            // FormatException.
            var date = DateTime.Parse(result.return_value, CultureInfo.InvariantCulture);

            return date;
        }

        public async Task<CumulativeDiscount> GetDiscountValue()
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetDiscountValue", codeUnitRequest);
            // The cumulative discount is a single object deserialized from return_value.
            var discountValue = JsonConvert.DeserializeObject<CumulativeDiscount>(result.return_value);

            return discountValue;
        }

        public async Task<List<SpecificDiscount>> GetSpecificDiscount()
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetSpecificDiscount", codeUnitRequest);
            // Specific discounts come back as a plain List rather than an ObservableCollection.
            var specificDiscounts = JsonConvert.DeserializeObject<List<SpecificDiscount>>(result.return_value);

            return specificDiscounts;
        }
    }
}
