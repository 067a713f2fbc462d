/*
 * Exercises the supplier-summary endpoints end to end. Each test seeds rows through Api.Sql or a
 * fresh Buyer, then calls Api.Get with the path prefix, an action name and that buyer's token. It
 * then checks fields of the returned JSON. Every test builds its own Buyer. The menu test still
 * picks its own top entry out of a list that may hold others.
 */
using System.Linq;
using Xunit;

namespace tellera.abm.Tests
{
    // api/AbmTrnSupplierSummary.
    public class SupplierSummaryTests
    {
        const string api = "AbmTrnSupplierSummary/";

        [Fact]
        public void profilecheck_and_profileView_give_the_contact_type_and_the_profile()
        {
            var buyer = new Buyer();
            // Seeds the contact type, a PAN, one GST row and one address row keyed by the buyer's
            // Ab value, so each profile list holds exactly one entry for Single to pick.
            Api.Sql("insert into bsb_mst_tcontact(contact_gid,contact_type) values('" + buyer.Ab + "','Anchor Buyer')",
                "update bsb_mst_tanchorbuyer set corporate_pan_no='PAN1' where anchorbuyer_gid='" + buyer.Ab + "'",
                "insert into bsb_mst_tanchorbuyer2gst(anchorbuyer2gst_gid,anchorbuyer_gid,gst_no) values('" + Api.NewGid("GS") + "','" + buyer.Ab + "','27AAA')",
                "insert into bsb_mst_tanchorbuyer2address(anchorbuyer2address_gid,anchorbuyer_gid,address_type,city) values('" + Api.NewGid("AD") + "','" + buyer.Ab + "','Registered','Pune')");

            Assert.Equal("Anchor Buyer", (string)Api.Get(api + "profilecheck", buyer.Token)["contact_type"]);
            var profile = Api.Get(api + "profileView", buyer.Token);
            Assert.Equal("PAN1", (string)profile["corporate_pan_no"]);
            Assert.Equal("27AAA", (string)profile["gst_list"].Single()["gst_no"]);
            // The address type comes back under the key addresstype, not address_type as it was
            // inserted.
            Assert.Equal("Registered/Pune", profile["address_list"].Single()["addresstype"] + "/" + profile["address_list"].Single()["city"]);
        }

        [Fact]
        public void Suppliersummary_lists_the_tagged_suppliers_with_their_institution()
        {
            var buyer = new Buyer();
            var row = Api.Get(api + "Suppliersummary", buyer.Token)["buyer_list"].Single();
            Assert.Equal(buyer.InstName, (string)row["institution_name"]);
            Assert.Equal("REF" + buyer.Supplier, (string)row["supplier_refno"]);
            // A Buyer built without arguments is expected to carry one tagged supplier whose
            // sub-limit is rendered with two decimals.
            Assert.Equal("40000.00", (string)row["sub_limit"]);
        }

        [Fact]
        public void Buyerinvoice_lists_the_invoices_and_Buyerinvoicesummary_gives_the_amount_left()
        {
            var buyer = new Buyer(100000, 40000);
            // Two invoices of 5000 and 2000 are raised against the 40000 passed as the second
            // constructor argument.
            string first = buyer.Invoice(5000), second = buyer.Invoice(2000);

            var all = Api.Get(api + "Buyerinvoice", buyer.Token)["buyerinvoicelist"];
            // The newest invoice is expected first, so second comes before first.
            Assert.Equal(new[] { second, first }, all.Select(i => (string)i["invoiceapproval_gid"]));
            Assert.Equal("Pending", (string)all[0]["Status"]);

            var summary = Api.Get(api + "Buyerinvoicesummary?anchorbuyer2tag_gid=" + buyer.Tag, buyer.Token);
            Assert.Equal("7000", (string)summary["totalinvoiceamount"]);
            // 40000 minus 7000 gives 33000 left. These totals come back as whole-number strings,
            // unlike sub_limit.
            Assert.Equal("33000", (string)summary["available_amount"]);
            // The same tag queried with an unrelated buyer's token yields an empty list, so the
            // summary is scoped to the caller.
            Assert.Empty(Api.Get(api + "Buyerinvoicesummary?anchorbuyer2tag_gid=" + buyer.Tag, new Buyer().Token)["buyerinvoicelist"]);
        }

        [Fact]
        public void GetEmployeename_gives_the_anchor_buyer_name()
        {
            var buyer = new Buyer();
            Assert.Equal("Buyer " + buyer.Ab, (string)Api.Get(api + "GetEmployeename", buyer.Token)["lgltrade_name"]);
        }

        [Fact]
        public void AnchorBuyertopmenu_builds_the_menu_tree_in_display_order()
        {
            string top = Api.NewGid("M");
            // Five rows form a four-level chain under top. 'Later' is inserted before 'First' but
            // has the higher last column, so the expected First, Later order comes from that
            // value, not from insertion order.
            Api.Sql("insert into adm_mst_tanchorbuyermodule values('" + top + "','Invoices','" + top + "','1',null,'1')",
                "insert into adm_mst_tanchorbuyermodule values('" + top + "b','Later','inv.b','2','" + top + "','2')",
                "insert into adm_mst_tanchorbuyermodule values('" + top + "a','First','inv.a','2','" + top + "','1')",
                "insert into adm_mst_tanchorbuyermodule values('" + top + "a1','Raise','inv.a.raise','3','" + top + "a','1')",
                "insert into adm_mst_tanchorbuyermodule values('" + top + "a1x','Upload','inv.a.raise.up','4','" + top + "a1','1')");
            var buyer = new Buyer();

            // The one entry whose sref equals top is selected, since menu_list may hold other top
            // entries.
            var menu = Api.Get(api + "AnchorBuyertopmenu?user_gid=" + buyer.Ab, buyer.Token)["menu_list"].Single(m => (string)m["sref"] == top);

            Assert.Equal(new[] { "First", "Later" }, menu["submenu"].Select(m => (string)m["text"]));
            // Each sub1menu entry hangs under a submenu entry and each sub2menu under that,
            // following the parent gid given in each row.
            var raise = menu["submenu"][0]["sub1menu"].Single();
            Assert.Equal("Raise", (string)raise["text"]);
            Assert.Equal("inv.a.raise.up", (string)raise["sub2menu"].Single()["sref"]);
        }
    }
}
