/*
 * Checks the dashboard endpoints against rows seeded through Buyer and direct SQL, with the
 * expected limits and counts worked out by hand. Each test builds its own buyer, so counts only
 * include that buyer's rows.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace tellera.abm.Tests
{
    // api/Anchorbuyerdashboard and the token check every controller rests on.
    public class DashboardTests
    {
        const string api = "Anchorbuyerdashboard/";

        [Fact]
        public void A_request_without_a_known_token_is_refused()
        {
            var get = new HttpRequestMessage(HttpMethod.Get, api + "Getinstitutionlist");
            Assert.Equal(HttpStatusCode.Unauthorized, Api.Send(get, null).StatusCode);
            // A new request object is needed because HttpClient refuses to send the same
            // HttpRequestMessage twice.
            get = new HttpRequestMessage(HttpMethod.Get, api + "Getinstitutionlist");
            // A token absent from adm_mst_ttoken is expected to be refused just like a missing
            // one.
            Assert.Equal(HttpStatusCode.Unauthorized, Api.Send(get, "no-such-token").StatusCode);
        }

        [Fact]
        public void Dashboardcount_gives_the_limits_and_the_available_amount_per_supplier()
        {
            var buyer = new Buyer(100000, 40000);
            buyer.Invoice(5000);
            buyer.Paid(1000, 200);

            var answer = Api.Get(api + "Dashboardcount?name=" + buyer.InstName, buyer.Token);

            Assert.True((bool)answer["status"]);
            Assert.Equal("1", (string)answer["suppliercount"]);
            Assert.Equal("1", (string)answer["invoicecount"]);
            // utilizedamount equals the one tag's sub-limit, 40000, and availablelimit is the
            // 100000 limit less that.
            Assert.Equal("40000.00", (string)answer["utilizedamount"]);
            Assert.Equal("60000", (string)answer["availablelimit"]);
            var row = answer["anchorbuyer"].Single();
            Assert.Equal("5000.00", (string)row["rasiedinvoiceamount"]);
            // The 40000 sub-limit, less the 5000 invoice and the 1000 disbursed, plus the 200
            // repaid, gives 34200.
            Assert.Equal("34200", (string)row["availableamount"]);
        }

        [Fact]
        public void Dashboardcount_of_an_institution_that_is_not_there_fails()
        {
            var buyer = new Buyer();
            // An institution name that matches nothing gives status false rather than an empty
            // answer.
            Assert.False((bool)Api.Get(api + "Dashboardcount?name=Nobody", buyer.Token)["status"]);
        }

        [Fact]
        public void Getinstitutionlist_gives_the_institutions_of_both_kinds_active_first()
        {
            var buyer = new Buyer();
            string other = Api.NewGid("IN");
            Api.Sql("insert into bsb_mst_tinstitution(institution_gid,lgltrade_name) values('" + other + "','Bank " + other + "')",
                "insert into bsb_mst_tanchorbuyerforinstitution(anchorbuyer_gid,institution_gid,amount,status) values('" + buyer.Ab + "','" + other + "',500,'N')");

            var list = Api.Get(api + "Getinstitutionlist", buyer.Token)["anchorbuyer"];

            // The buyer's own institution, flagged Y, is expected before the one linked through
            // bsb_mst_tanchorbuyerforinstitution with status N.
            Assert.Equal(new[] { buyer.InstName + "/Y", "Bank " + other + "/N" }, list.Select(i => i["member"] + "/" + i["Status"]));
        }

        [Fact]
        public void GetAnchorbuyerdropdown_lists_the_suppliers_of_the_institution()
        {
            var buyer = new Buyer();
            var row = Api.Get(api + "GetAnchorbuyerdropdown?name=" + buyer.InstName, buyer.Token)["anchorbuyer"].Single();
            Assert.Equal(buyer.Tag, (string)row["anchorbuyer2tag_gid"]);
            Assert.Equal(buyer.Supplier, (string)row["supplier_gid"]);
        }

        [Fact]
        public void GetSupplierlist_totals_one_tag_and_lists_all_tags_without_totals()
        {
            var buyer = new Buyer(100000, 40000);
            // A second tag of 10000 with a new supplier, so the all listing has two rows.
            buyer.AddTag(Api.NewGid("TG"), Api.NewGid("SU"), 10000);
            buyer.Invoice(5000);

            var one = Api.Get(api + "GetSupplierlist?anchorbuyer2tag_gid=" + buyer.Tag + "&gettype=one", buyer.Token);
            Assert.Equal("35000.00", (string)one["supplier_list"].Single()["availablelimit"]);
            Assert.Equal("5000", (string)one["totalutilized"]);
            // Only the requested tag counts: 40000 less the 5000 invoice leaves 35000, and the
            // second tag's 10000 is not added.
            Assert.Equal("35000", (string)one["totalavailablelimit"]);

            var all = Api.Get(api + "GetSupplierlist?anchorbuyer2tag_gid=" + buyer.Tag + "&gettype=all", buyer.Token);
            Assert.Equal(2, all["supplier_list"].Count());
            // With gettype=all the rows come back, but the totals stay at 0.
            Assert.Equal("0", (string)all["totalsublimit"]);
        }

        [Fact]
        public void GetAnchorbuyerLogosummary_gives_the_stored_logo()
        {
            var buyer = new Buyer();
            // The logo is set straight in the table, since no call in these tests uploads one.
            Api.Sql("update bsb_mst_tanchorbuyer set logo_path='logos/a.png',logo_name='a.png' where anchorbuyer_gid='" + buyer.Ab + "'");
            var logo = Api.Get(api + "GetAnchorbuyerLogosummary", buyer.Token)["supplier_list"].Single();
            Assert.Equal("logos/a.png", (string)logo["logo_path"]);
        }

        [Fact]
        public void GetDonuChartCount_counts_the_invoices_by_status()
        {
            var buyer = new Buyer();
            buyer.Invoice(100);
            // Two Approved rows and one Hold row with amount 0 are added beside the Pending
            // invoice raised through the API.
            foreach (string status in new[] { "Approved", "Approved", "Hold" })
                buyer.Row(status, 0);

            var counts = Api.Get(api + "GetDonuChartCount?member=" + buyer.InstName, buyer.Token)["donutchart_count"].Single();

            // Expected counts: Pending 1 from the API invoice, Approved 2, Hold 1, Rejected 0.
            Assert.Equal("1/2/1/0", counts["Pending"] + "/" + counts["Approved"] + "/" + counts["Hold"] + "/" + counts["Rejected"]);
        }
    }
}
