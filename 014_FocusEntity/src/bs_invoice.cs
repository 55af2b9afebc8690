/*
 * Maps stored invoice rows and their parsed details, and defines classes for deserialising OCR
 * recognition responses. It also maps the voice send and voice result log tables. InvoiceInfo
 * reads total, code, number and date from its flat InvoiceContent according to the type string.
 * The known type values also appear as keys in OcrInvoiceResult.InvoiceType. The voice log classes
 * give each new object a fresh GUID string as id.
 */
using System;
using System.Collections.Generic;
using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// Every column is a string, amounts and tax included, so callers must parse sums themselves.
    /// </summary>
    [DBFactory.TableName("bs_invoice")]
    public class bs_invoice
    {
        public bs_invoice() { }

        [DBFactory.KeyField]
        public string ID { set; get; }
        public string cinvclass { set; get; }
        public string ctype { set; get; }
        public string ctype_description { set; get; }
        public string ckind { set; get; }
        public string ckind_description { set; get; }
        public string itaxsum { set; get; }
        public string itax { set; get; }
        public string isum { set; get; }
        public string cinvoice_daima { set; get; }
        public string cinvoice_haoma { set; get; }
        public string cinvoice_haoma_large_size { set; get; }
        public string ddate { set; get; }
        public string cdata { set; get; }
        public string copercode { set; get; }
        public string cimg { set; get; }

    }

    /// <summary>
    /// Links an invoice id to its code, number and a data text column.
    /// </summary>
    [DBFactory.TableName("bs_InvoiceInfo")]
    public class bs_InvoiceInfo
    {
        public bs_InvoiceInfo() { }


        [DBFactory.KeyField]
        public string id { set; get; }
        public string cinvoiceid { set; get; }
        public string cinvoicecode { set; get; }
        public string cinvoicenum { set; get; }
        public string cinvoicedata { set; get; }


    }


    #region  OCR 解析
    public class OcrInvoiceResult
    {
        public List<InvoiceInfo> result { get; set; }
        /// <summary>
        /// Parses the embedded JSON on every access, so each read returns a new dictionary and
        /// edits to it do not persist. Looking up a missing key with the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, string> InvoiceType
        {
            get
            {
                return Newtonsoft.Json.JsonConvert.
                  DeserializeObject<Dictionary<string, string>>(_invoicetype);
            }
        }

        /// <summary>
        /// Keys are document type strings such as vat_invoice or train_ticket, each mapped to a
        /// display name. InvoiceInfo below compares type against the same strings.
        /// </summary>
        private static string _invoicetype = @"{""id_card_portrait_side"":""身份证头像面"",""id_card_emblem_side"":""身份证国徽面"",""vehicle_license_front"":""行驶证主页"",""vehicle_license_back"":""行驶证副页"",
""driver_license_front"":""驾驶证主页"",""driver_license_back"":""驾驶证副页"",""passport"":""护照"",
""bankcard"":""银行卡"",""transportation_license"":""道路运输证"",
""vat_invoice"":""增值税发票"",""vat_roll_invoice"":""增值税普通发票（卷票）"",
""mvs_invoice"":""机动车销售统一发票"",""taxi_invoice"":""出租车发票"",""train_ticket"":""火车票"",
""quota_invoice"":""定额发票"",""toll_invoice"":""车辆通行费发票"",""flight_itinerary"":""飞机行程单""}";

    }
    public class InvoiceInfo
    {
        public InvoiceStatus status { get; set; }
        public InvoiceContent content { get; set; }

        public string type { get; set; }
        public List<List<int>> location { get; set; }

        /// <summary>
        /// Picks the amount field by type: train_ticket reads ticket_price, quota_invoice and
        /// toll_invoice read amount, and every other type reads total. Currency marks are then
        /// stripped, so a total of "￥128.50" returns "128.50". The chosen field must be non-null,
        /// since GetMoney calls Replace on it.
        /// </summary>
        public string GetTotal()
        {
            if (this.type=="train_ticket")
            {
                return GetMoney(content.ticket_price);
            }
            else if (this.type=="quota_invoice"||this.type== "toll_invoice")
            {
                return GetMoney(content.amount);
            }
            else
            {
                return GetMoney(content.total);
            }
        }

        /// <summary>
        /// Removes every "元" and "￥" and trims, so "35元 " gives "35". Other symbols and thousands
        /// separators are kept, so the result may still not parse as a number.
        /// </summary>
        private string GetMoney(string str)
        {
            return str.Replace("元", "").Replace("￥", "").Replace("元", "").Trim();
        }

        /// <summary>
        /// Returns ticket_id for train tickets and serial_number for flight itineraries. Every
        /// other type gets code and number joined by a hyphen, so code "A" and number "7" give
        /// "A-7", and two nulls give just "-".
        /// </summary>
        public string GetCode()
        {
            if (this.type == "train_ticket")
            {
                return content.ticket_id;
            }
            else if (this.type == "flight_itinerary")
            {
                return content.serial_number;
            }
            else
            {
                return content.code+"-"+content.number;
            }
           
        }
        /// <summary>
        /// Empty for train tickets and order_number for flight itineraries. Every other type gets
        /// code alone, not joined with number as in GetCode.
        /// </summary>
        public string GetNmber()
        {
            if (this.type == "train_ticket")
            {
                return "";
            }
            else if (this.type == "flight_itinerary")
            {
                return content.order_number;
            }
            else
            {
                return content.code;
            }

        }
        /// <summary>
        /// taxi_invoice and toll_invoice use date, flight_itinerary uses departure_time, and
        /// vat_invoice and mvs_invoice use issue_date. Every other type, train_ticket included,
        /// returns "".
        /// </summary>
        public string GetDate()
        {
            if (this.type== "taxi_invoice"||this.type== "toll_invoice")
            {
                return content.date;
            }
            else if (this.type == "flight_itinerary")
            {
                return content.departure_time;
            }
            else if(this.type == "vat_invoice" || this.type == "mvs_invoice" || this.type == "flight_itinerary")
            {
                return content.issue_date;
            }
            else
            {
                return "";
            }
        }
    }
    /// <summary>
    /// One flat class for all document types; the getters above choose which fields to read by
    /// type, and every value stays an unparsed string.
    /// </summary>
    public class InvoiceContent
    {
        public string title { get; set; }
        public string code { get; set; }
        public string number { get; set; }
        public string order_number { get; set; }
        public string serial_number { get; set; }
        public string fare { get; set; }
        public string ticket_id { get; set; }
        public string issue_date { get; set; }//发票日期
        public string buyer_name { get; set; }
        public string buyer_id { get; set; }
        public string seller_name { get; set; }
        public string seller_id { get; set; }
        public string seller_address { get; set; }
        public string seller_bank { get; set; }
        public string subtotal_amount { get; set; }
        public string subtotal_tax { get; set; }
        public string total { get; set; }
        public string tax_exclusive_price { get; set; }
        public string tax { get; set; }
        public string tax_rate { get; set; }//税率,增值税发票，增值税普通发票（卷票），机动车销售统一发票卷票，出租车发票，车辆通行费发票 
        public string total_in_words { get; set; }//总计大写
        public string amount { get; set; }
        public string entry { get; set; }
        public string exit { get; set; }
        public string cashier { get; set; }
        public string vehicle_type { get; set; }
        public string date { get; set; }
        public string boarding_time { get; set; }//上车时间
        public string alighting_time { get; set; }//下车时间
        public string taxi_number { get; set; }//车牌号
        public string distance { get; set; }//里程
        public string departure_time { get; set; }//出发时间
        public string departure_station { get; set; }//出发站
        public string destination_station { get; set; }//到达站
        public string ticket_price { get; set; }//票价
        public string seat_category { get; set; }//座位类型
        public string name { get; set; }
        public List<InvoiceItem> item_list { get; set; }
    }

    public class InvoiceItem
    {
        public string name { get; set; }
        public string specification { get; set; }
        public string unit { get; set; }
        public string quantity { get; set; }
        public string unit_price { get; set; }
        public string amount { get; set; }
        public string tax_rate { get; set; }
        public string tax { get; set; }
    }

    public class InvoiceStatus
    {
        public string error_code { get; set; }
        public string error_msg { get; set; }
    }
    #endregion


    #region 短信消息
    /// <summary>
    /// id defaults to a new GUID string for each object, so a row has a unique key without the
    /// caller setting one; assigning id afterwards replaces it.
    /// </summary>
    [DBFactory.TableName("bs_voiceresult")]
    public class bs_voiceresult
    {
        [DBFactory.KeyField]
        public string id
        {
            get;
            set;
        } = Guid.NewGuid().ToString();
        public string cstatus
        {
            get;
            set;
        }
        public string cmsg
        {
            get;
            set;
        }
        public string cmobile
        {
            get;
            set;
        }
        public string ctalktime
        {
            get;
            set;
        }
        public string cvoiceid
        {
            get;
            set;
        }
        public string ddate
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Same GUID default for id as bs_voiceresult. Besides cvoiceid, the two classes share cmobile,
    /// ddate and cstatus.
    /// </summary>
    [DBFactory.TableName("bs_voicesend")]
    public class bs_voicesend
    {
        [DBFactory.KeyField]
        public string id
        {
            get;
            set;
        } = Guid.NewGuid().ToString();
        public string cmobile
        {
            get;
            set;
        }
        public string ccontent
        {
            get;
            set;
        }
        public string ddate
        {
            get;
            set;
        }
        public string cstatus
        {
            get;
            set;
        }
        public string cretmsg
        {
            get;
            set;
        }
        public string cvoiceid
        {
            get;
            set;
        }
    }
    #endregion




    #region  发票识别新货

    /// <summary>
    /// A second recognition response shape: code and message strings, plus a result holding
    /// object_list. Each object in that list carries only an int list named position.
    /// </summary>
    public class InvOcrResult_Xinhuo
    {
        public InvOcrResult_Xinhuo_Result result { get; set; }
        public string code { get; set; }
        public string message { get; set; }

    }

    public class InvOcrResult_Xinhuo_Result
    {
        public List<InvOcrResult_Xinhuo_Object> object_list { get; set; }
    }

    public class InvOcrResult_Xinhuo_Object
    {
        public List<int> position { get; set; }
    }
    #endregion

}
