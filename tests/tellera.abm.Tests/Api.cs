/*
 * Test plumbing shared by every test class. HttpClient calls go to the running application with a
 * token header, and any non-200 answer fails the test. Direct ODBC statements seed rows and read
 * results back. Buyer builds a self-contained anchor buyer setup with fresh gids, so tests can
 * share one database. Parallel runs are off, so seeded rows and blob counts stay predictable from
 * one test to the next.
 */
using System;
using System.Data.Odbc;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tellera.abm.Tests
{
    // Drives the running application (TELLERA_URL) as a client does, and reaches its database (TELLERA_DB, ODBC).
    static class Api
    {
        /// <summary>
        /// The trailing slash keeps relative paths such as Anchorbuyerdashboard/Getinstitutionlist
        /// under /api/ instead of replacing its last segment.
        /// </summary>
        static readonly HttpClient client = new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("TELLERA_URL") + "/api/") };

        public static string NewGid(string prefix)
        {
            // The prefix is followed by ten hex digits of a new GUID, so each run's rows stay
            // apart from earlier data.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        // A login token row, as the sign-in module would write it; column is the kind of gid it holds.
        public static string Token(string column, string gid)
        {
            string token = NewGid("tok");
            // Only the named gid column is filled; the other gid columns of the row are left to
            // the table's defaults.
            Sql("insert into adm_mst_ttoken(token," + column + ") values('" + token + "','" + gid + "')");
            return token;
        }

        public static HttpResponseMessage Send(HttpRequestMessage request, string token)
        {
            // The header is added without validation, so any string is sent as it is. A null token
            // sends no header at all.
            if (token != null) request.Headers.TryAddWithoutValidation("Authorization", token);
            return client.SendAsync(request).Result;
        }

        public static JObject Get(string path, string token)
        {
            return Read(Send(new HttpRequestMessage(HttpMethod.Get, path), token));
        }

        public static JObject Post(string path, string token, object body)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, path)
            {
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
            return Read(Send(request, token));
        }

        public static JObject Read(HttpResponseMessage response)
        {
            string text = response.Content.ReadAsStringAsync().Result;
            // The response body becomes the failure message, so a server error shows its text in
            // the test output.
            Assert.True(response.StatusCode == HttpStatusCode.OK, text);
            return JObject.Parse(text);
        }

        public static void Sql(params string[] statements)
        {
            using (var conn = new OdbcConnection(Environment.GetEnvironmentVariable("TELLERA_DB")))
            {
                conn.Open();
                foreach (string statement in statements) new OdbcCommand(statement, conn).ExecuteNonQuery();
            }
        }

        public static string Scalar(string sql)
        {
            using (var conn = new OdbcConnection(Environment.GetEnvironmentVariable("TELLERA_DB")))
            {
                conn.Open();
                // Returns null when the query gives no row.
                return new OdbcCommand(sql, conn).ExecuteScalar()?.ToString();
            }
        }
    }

    // An anchor buyer with one institution and one supplier tag, and a token for it.
    class Buyer
    {
        /// <summary>
        /// Each Buyer gets new gids when constructed, so no two tests touch the same master rows.
        /// </summary>
        public string Ab = Api.NewGid("AB"), Inst = Api.NewGid("IN"), InstName, Tag = Api.NewGid("TG"), Supplier = Api.NewGid("SU"), Token;

        public Buyer(decimal amount = 100000, decimal sub_limit = 40000, string interchange = "N", string contact_type = "Supplier")
        {
            // The apostrophe checks that a name with quotes passes through the API. It is doubled
            // for the SQL insert below.
            InstName = "O'Hara Bank " + Inst;
            Api.Sql("insert into bsb_mst_tinstitution(institution_gid,lgltrade_name,activation_flag) values('" + Inst + "','" + InstName.Replace("'", "''") + "','Y')",
                "insert into bsb_mst_tanchorbuyer(anchorbuyer_gid,institution_gid,lgltrade_name,amount,rdbinterchangeability) values('" + Ab + "','" + Inst + "','Buyer " + Ab + "'," + amount + ",'" + interchange + "')",
                "insert into bsb_mst_tcontact(contact_gid,contact_ref_no,first_name,middle_name,last_name,city) values('" + Supplier + "','REF" + Supplier + "','Sam','K','Lee','Pune')");
            AddTag(Tag, Supplier, sub_limit, contact_type);
            // Signs in as this anchor buyer.
            Token = Api.Token("anchorbuyer_gid", Ab);
        }

        public void AddTag(string tag, string supplier, decimal sub_limit, string contact_type = "Supplier")
        {
            // Positional insert of tag, buyer, institution, supplier gid, supplier name, contact
            // type, sub-limit, then a Y flag.
            Api.Sql("insert into bsb_mst_tanchorbuyer2tagsupplier values('" + tag + "','" + Ab + "','" + Inst + "','" + supplier + "','Supplier " + supplier + "','" + contact_type + "'," + sub_limit + ",'Y')");
        }

        // An invoice row written straight to the table, with a status no action sets.
        public void Row(string status, decimal amount, string tag = null)
        {
            Api.Sql("insert into abm_trn_tbuyerinvoice(invoiceapproval_gid,anchorbuyer_gid,institution_gid,anchorbuyer2tag_gid,status,buyerinvoice_amount) values('"
                + Api.NewGid("IV") + "','" + Ab + "','" + Inst + "','" + (tag ?? Tag) + "','" + status + "'," + amount + ")");
        }

        // What the institution disbursed to the supplier, and what was repaid.
        public void Paid(decimal disbursed, decimal repaid)
        {
            Api.Sql("insert into ins_trn_disbursementdetails(institution_gid,anchorbuyer_gid,supplier_gid,disbursement_amount) values('" + Inst + "','" + Ab + "','" + Supplier + "'," + disbursed + ")",
                "insert into ins_trn_trepaymentdetailsforsupplier(institution_gid,anchorbuyer_gid,supplier_gid,principleamount) values('" + Inst + "','" + Ab + "','" + Supplier + "'," + repaid + ")");
        }

        // Raises an invoice through AddBuyerinvoice; returns its gid.
        public string Invoice(decimal amount, string refno = null, string tag = null, string supplier = null)
        {
            // The amount is formatted with the invariant culture, so 5000 is sent as 5,000.00.
            // Every invoice thus reaches the API with a thousands separator and two decimals.
            var answer = Api.Post("AbmTrnAnchorbuyerinvoice/AddBuyerinvoice", Token, new
            {
                institution_gid = Inst, institution_name = InstName, supplier_gid = supplier ?? Supplier, supplier_name = "Supplier",
                sub_limit = "40000", invoiceref_no = refno ?? Api.NewGid("R"), anchorbuyer2tag_gid = tag ?? Tag,
                invoice_amount = amount.ToString("#,0.00", System.Globalization.CultureInfo.InvariantCulture), invoice_date = "05-01-2026",
                invoiceuploadedby = "AnchorBuyer", approval_status = "Pending", destination = "Pune", dispatched = "Road", termsofdelivery = "FOB"
            });
            // A successful add answers status true and carries the new invoice gid in message.
            Assert.True((bool)answer["status"]);
            return (string)answer["message"];
        }
    }
}
