/*
 * Exercises the anchor buyer invoice controller end to end. It covers the lookups behind the
 * invoice form, raising, editing, approving and sending invoices, queries with the institution and
 * the supplier, and reference-number checks. Expected amounts are worked out from the limits,
 * invoices and payments each test seeds. Several steps repeat a call with another buyer's token to
 * check that it changes nothing. Tokens written with a user, supplier, anchor supplier or
 * institution gid act as the other kinds of user.
 */
using System.Linq;
using Xunit;

namespace tellera.abm.Tests
{
    // api/AbmTrnAnchorbuyerinvoice: the invoice life cycle.
    public class InvoiceTests
    {
        const string api = "AbmTrnAnchorbuyerinvoice/";

        [Fact]
        public void GetInstitution_and_GetSupplier_list_where_an_invoice_can_be_raised()
        {
            var buyer = new Buyer();
            string other = Api.NewGid("IN");
            // A second active institution is linked to the buyer through
            // bsb_mst_tanchorbuyerforinstitution, so both kinds should be listed.
            Api.Sql("insert into bsb_mst_tinstitution(institution_gid,lgltrade_name,activation_flag) values('" + other + "','Bank " + other + "','Y')",
                "insert into bsb_mst_tanchorbuyerforinstitution(anchorbuyer_gid,institution_gid,amount) values('" + buyer.Ab + "','" + other + "',500)");

            var institutions = Api.Get(api + "GetInstitution", buyer.Token)["institution_list"];
            // Both sides are sorted because the order of the list is not under test.
            Assert.Equal(new[] { buyer.Inst, other }.OrderBy(g => g), institutions.Select(i => (string)i["institution_gid"]).OrderBy(g => g));

            var supplier = Api.Get(api + "GetSupplier?institution_gid=" + buyer.Inst, buyer.Token)["supplier_list"].Single();
            // Only the buyer's own tag and supplier belong to its institution.
            Assert.Equal(buyer.Tag + "/" + buyer.Supplier, supplier["anchorbuyer2tag_gid"] + "/" + supplier["supplier_gid"]);
        }

        [Fact]
        public void Getdetails_gives_the_available_amount_of_the_tag_or_of_the_whole_limit()
        {
            // Not interchangeable, an institution-type tag: sub-limit less disbursed, plus repaid, less open and undisbursed invoices.
            var tagged = new Buyer(100000, 40000, "N", "Institution");
            // A branch address for the supplier, which Getdetails is expected to return.
            Api.Sql("insert into bsb_mst_tcontact2address(contact_gid,address_type,city) values('" + tagged.Supplier + "','Branch','Nagpur')");
            tagged.Invoice(5000);
            tagged.Row("Approved", 3000);
            tagged.Row("Rejected", 1000);
            tagged.Paid(2000, 500);
            var details = Api.Get(api + "Getdetails?anchorbuyer2tag_gid=" + tagged.Tag, tagged.Token);
            // 40000 less 2000 disbursed plus 500 repaid is 38500. Less the 5000 Pending and 3000
            // Approved invoices, that gives 30500; the 1000 Rejected one counts for nothing.
            Assert.Equal("30500", (string)details["available_amount"]);
            Assert.Equal("Branch/Nagpur", details["address_type"] + "/" + details["city"]);

            // Interchangeable, a supplier-type tag: the lower of what is left of the whole limit and of the tag.
            var shared = new Buyer(50000, 40000, "Y");
            string other = Api.NewGid("TG");
            // A second tag of 30000; with interchangeability on, its invoices draw on the same
            // 50000 limit.
            shared.AddTag(other, Api.NewGid("SU"), 30000);
            shared.Invoice(5000);
            shared.Row("Pending", 20000, other);
            details = Api.Get(api + "Getdetails?anchorbuyer2tag_gid=" + shared.Tag, shared.Token);
            // The whole limit leaves 50000 - 5000 - 20000 = 25000, and the tag leaves 40000 - 5000
            // = 35000. The lower, 25000, is expected.
            Assert.Equal("25000", (string)details["available_amount"]);
            // The contact's first, middle and last names, joined by spaces.
            Assert.Equal("Sam K Lee", (string)details["contact_person_name"]);
        }

        [Fact]
        public void AddBuyerinvoice_stores_the_invoice_and_condition_refuses_a_used_reference()
        {
            var buyer = new Buyer();
            string refno = Api.NewGid("R");
            // 1234.5 reaches the API as 1,234.50.
            string invoice = buyer.Invoice(1234.5m, refno);

            // A prefix and eight digits, the shape GetMasterGID gives.
            Assert.Matches("^INAG[0-9]{8}$", invoice);
            // The amount is stored without the separator, tied to the buyer, with approval Pending
            // and institution_flag still N.
            Assert.Equal("1234.50/" + buyer.Ab + "/Pending/N", Api.Scalar("select concat(buyerinvoice_amount,'/',anchorbuyer_gid,'/',anchorbuyerapprove,'/',institution_flag) from abm_trn_tbuyerinvoice where invoiceapproval_gid='" + invoice + "'"));
            // condition answers false for a reference already used and true for a fresh one.
            Assert.False((bool)Api.Get(api + "condition?buyerinvoice_refno=" + refno, buyer.Token)["status"]);
            Assert.True((bool)Api.Get(api + "condition?buyerinvoice_refno=" + Api.NewGid("R"), buyer.Token)["status"]);
        }

        [Fact]
        public void A_new_invoice_is_in_the_three_lists_and_the_send_list_flags_open_queries()
        {
            var buyer = new Buyer();
            string quiet = buyer.Invoice(100), queried = buyer.Invoice(200);
            // An institution query is added on the second invoice only.
            Api.Sql("insert into abm_trn_tanchorbuyerinstitutionquery(anchorbuyerinstitutionquery_gid,invoiceapproval_gid) values('" + Api.NewGid("Q") + "','" + queried + "')");

            // Both new invoices show in the approved, hold and send counts.
            Assert.Equal(2, (int)Api.Get(api + "Suppliersummary", buyer.Token)["count_approved"]);
            Assert.Equal(2, (int)Api.Get(api + "Supplierholdsummary", buyer.Token)["count_hold"]);
            var send = Api.Get(api + "Suppliersendsummary", buyer.Token);
            Assert.Equal(2, (int)send["count_send"]);
            // The later invoice comes first, and only the one with a query row has inticateflag Y.
            Assert.Equal(new[] { queried + "/Y", quiet + "/N" }, send["buyerinvoicepending_list"].Select(i => i["invoiceapproval_gid"] + "/" + i["inticateflag"]));
        }

        [Fact]
        public void Buyerinvoicesummary_gives_the_amount_left_on_the_tag()
        {
            var buyer = new Buyer(100000, 40000);
            buyer.Invoice(5000);
            buyer.Paid(1000, 0);
            var summary = Api.Get(api + "Buyerinvoicesummary?anchorbuyer2tag_gid=" + buyer.Tag, buyer.Token);
            Assert.Equal(buyer.InstName, (string)summary["institution_name"]);
            // 40000 less 5000 invoiced and 1000 disbursed, with nothing repaid, gives 34000.
            Assert.Equal("34000", (string)summary["available_amount"]);
            // Another buyer's token finds no institution for this tag.
            Assert.Null((string)Api.Get(api + "Buyerinvoicesummary?anchorbuyer2tag_gid=" + buyer.Tag, new Buyer().Token)["institution_name"]);
        }

        [Fact]
        public void Sendtoinstitution_takes_the_invoice_off_the_send_list()
        {
            var buyer = new Buyer();
            string sent = buyer.Invoice(100), kept = buyer.Invoice(200);

            Assert.True((bool)Api.Post(api + "Sendtoinstitution", buyer.Token, new { invoiceapproval_gid = sent, institution_flag = "Y" })["status"]);
            // Once sent, an invoice leaves the send list and only the other one stays.
            Assert.Equal(kept, (string)Api.Get(api + "Suppliersendsummary", buyer.Token)["buyerinvoicepending_list"].Single()["invoiceapproval_gid"]);
            Assert.Equal("Error Occured !", (string)Api.Post(api + "Sendtoinstitution", buyer.Token, new { invoiceapproval_gid = "none", institution_flag = "Y" })["message"]);
            // Sending another buyer's invoice fails, and the check below shows the list unchanged.
            Assert.False((bool)Api.Post(api + "Sendtoinstitution", new Buyer().Token, new { invoiceapproval_gid = kept, institution_flag = "Y" })["status"]);
            Assert.Single(Api.Get(api + "Suppliersendsummary", buyer.Token)["buyerinvoicepending_list"]);
        }

        [Fact]
        public void PostapprovalStatus_dates_an_approval_only_and_reports_an_unknown_invoice()
        {
            var buyer = new Buyer();
            string approved = buyer.Invoice(100), rejected = buyer.Invoice(200);

            Assert.True((bool)Api.Post(api + "PostapprovalStatus", buyer.Token, new { invoiceapproval_gid = approved, approval_status = "Approved" })["status"]);
            Assert.True((bool)Api.Post(api + "PostapprovalStatus", buyer.Token, new { invoiceapproval_gid = rejected, approval_status = "Rejected" })["status"]);
            // Approval sets anchorbuyerapproval_date, while the Rejected invoice below stays
            // undated.
            Assert.Equal("Approved/1", Api.Scalar("select concat(approval_status,'/',anchorbuyerapproval_date is not null) from abm_trn_tbuyerinvoice where invoiceapproval_gid='" + approved + "'"));
            Assert.Equal("Rejected/0", Api.Scalar("select concat(approval_status,'/',anchorbuyerapproval_date is not null) from abm_trn_tbuyerinvoice where invoiceapproval_gid='" + rejected + "'"));

            var unknown = Api.Post(api + "PostapprovalStatus", buyer.Token, new { invoiceapproval_gid = "none", approval_status = "Approved" });
            Assert.False((bool)unknown["status"]);
            // The expected message keeps its leading space.
            Assert.Equal(" Error Occured..!", (string)unknown["message"]);
            Assert.False((bool)Api.Post(api + "PostapprovalStatus", new Buyer().Token, new { invoiceapproval_gid = rejected, approval_status = "Approved" })["status"]);
            // Another buyer's approval attempt left the status at Rejected.
            Assert.Equal("Rejected", Api.Scalar("select approval_status from abm_trn_tbuyerinvoice where invoiceapproval_gid='" + rejected + "'"));
        }

        /// <summary>
        /// Builds an updateinvoice body. The reference holds an apostrophe to check that it is
        /// stored as sent.
        /// </summary>
        static object Edit(Buyer buyer, string invoice, string rasiedby, string amount, string destination, string terms)
        {
            return new
            {
                invoiceapproval_gid = invoice, rasiedby, anchorbuyer_name = "Buyer " + buyer.Ab, anchorbuyer_gid = buyer.Ab, institution_gid = buyer.Inst,
                institution_name = buyer.InstName, supplier_name = "Supplier", supplier_gid = buyer.Supplier, invoice_amount = amount, invoiceref_no = "O'Neil/1",
                invoice_date = "05-01-2026", anchorbuyer2tag_gid = buyer.Tag, destination, dispatched = "Road", termsofdelivery = terms, sub_limit = "40000"
            };
        }

        [Fact]
        public void invoiceedit_loads_the_invoice_and_its_documents_with_the_amount_left()
        {
            var buyer = new Buyer();
            string invoice = buyer.Invoice(5000);
            // A document row written straight to the table, with a path inside the frpdocument
            // container.
            Api.Sql("insert into abm_trn_tbuyerinvoicedocument(buyerinvoiceupload_gid,invoiceapproval_gid,docupload_name,file_path) values('" + Api.NewGid("D") + "','" + invoice + "','Bill','frpdocument/x.pdf')");

            var edit = Api.Get(api + "invoiceedit?invoiceapproval_gid=" + invoice, buyer.Token);

            Assert.Equal("5000.00/Pune", edit["buyerinvoice_amount"] + "/" + edit["destination"]);
            // The 40000 sub-limit less the 5000 invoice.
            Assert.Equal("35000", (string)edit["available_amount"]);
            var document = edit["documentinvoice_list"].Single();
            Assert.Equal("Bill", (string)document["docupload_name"]);
            // The listed path is not the stored value as it is.
            Assert.NotEqual("frpdocument/x.pdf", (string)document["file_path"]);
        }

        [Fact]
        public void updateinvoice_saves_for_each_kind_of_user_and_logs_each_changed_column()
        {
            var buyer = new Buyer();
            string invoice = buyer.Invoice(5000), supplier = Api.NewGid("SP"), admin = Api.NewGid("US");
            // Every edit-log row of the invoice, as screen:column:old>new:user, in insert order.
            string edits = "select group_concat(concat(screen_name,':',column_name,':',old_value,'>',new_value,':',updated_by) order by editlog_id) from adm_trn_teditlog where reference_gid='" + invoice + "'";
            string updated_by = "select updated_by from abm_trn_tbuyerinvoice where invoiceapproval_gid='" + invoice + "'";

            var answer = Api.Post(api + "updateinvoice", buyer.Token, Edit(buyer, invoice, "AnchorBuyer", "6,000.00", "Mumbai", "FOB"));
            Assert.Equal("Invoice Updated Successfully", (string)answer["message"]);
            // Amount and destination changed and were logged, while the terms stayed FOB and got
            // no row. The new amount 6,000.00 is logged as 6000.00.
            Assert.Equal("AnchorbuyerInvoiceEdit:buyerinvoice_amount:5000.00>6000.00:" + buyer.Ab + ",AnchorbuyerInvoiceEdit:destination:Pune>Mumbai:" + buyer.Ab, Api.Scalar(edits));
            Assert.Equal("O'Neil/1", Api.Scalar("select buyerinvoice_refno from abm_trn_tbuyerinvoice where invoiceapproval_gid='" + invoice + "'"));

            // When the save uses a token holding only a supplier gid, the row's updated_by becomes
            // that gid.
            Api.Post(api + "updateinvoice", Api.Token("supplier_gid", supplier), Edit(buyer, invoice, "Supplier", "6000", "Delhi", "FOB"));
            Assert.Equal(supplier, Api.Scalar(updated_by));
            // An admin token, holding a user gid, is recorded the same way.
            Api.Post(api + "updateinvoice", Api.Token("user_gid", admin), Edit(buyer, invoice, "Admin", "6000", "Goa", "FOB"));
            Assert.Equal(admin, Api.Scalar(updated_by));

            // Clears the log so that only the next save's rows are checked.
            Api.Sql("delete from adm_trn_teditlog where reference_gid='" + invoice + "'");
            answer = Api.Post(api + "updateinvoiceforsupplier", buyer.Token, Edit(buyer, invoice, null, "6000", "Goa", "CIF"));
            Assert.True((bool)answer["status"]);
            // The stored 6000.00 and the sent 6000 compare equal as numbers, and Goa is unchanged.
            // So only the terms change is logged, under the supplier edit screen.
            Assert.Equal("SupplierInvoiceEdit:termsofdelivery:FOB>CIF:" + buyer.Ab, Api.Scalar(edits));
        }

        [Fact]
        public void Queries_from_the_institution_are_listed_until_answered()
        {
            var buyer = new Buyer();
            string refno = Api.NewGid("R"), invoice = buyer.Invoice(100, refno), query = Api.NewGid("Q"), admin = Api.NewGid("US");
            // An open institution query on the new invoice.
            Api.Sql("insert into abm_trn_tanchorbuyerinstitutionquery(anchorbuyerinstitutionquery_gid,invoiceapproval_gid) values('" + query + "','" + invoice + "')");
            string listed = api + "Getanchorbuyerqueryfrominstitution?name=" + buyer.InstName;
            Assert.Equal(refno, (string)Api.Get(listed, buyer.Token)["query"].Single()["refno"]);

            var answer = Api.Get(api + "Replytoquery?anchorbuyerinstitutionquery_gid=" + query + "&responsequery=Paid&reponse_by=Admin", Api.Token("user_gid", admin));
            Assert.Equal("Response Query Successfully", (string)answer["message"]);
            // The answer closes the query with status N and records who replied, including the
            // admin's user gid.
            Assert.Equal("N/Paid/Admin/" + admin, Api.Scalar("select concat(status,'/',queryresponse,'/',response_by,'/',user_gid) from abm_trn_tanchorbuyerinstitutionquery where anchorbuyerinstitutionquery_gid='" + query + "'"));
            // Answered queries drop out, leaving a null list.
            Assert.Null(Api.Get(listed, buyer.Token)["query"].ToObject<object>());

            string anchorsupplier = Api.NewGid("AS"), supplierinvoice = Api.NewGid("SI");
            // Positional insert into the supplier invoice table: gid, anchor supplier,
            // institution, reference.
            Api.Sql("insert into asm_trn_tsupplierinvoice values('" + supplierinvoice + "','" + anchorsupplier + "','" + buyer.Inst + "','S-" + refno + "')",
                "insert into asm_trn_tanchorsupplierinstitutionquery(anchorsupplierinstitutionquery_gid,invoiceapproval_gid) values('" + Api.NewGid("Q") + "','" + supplierinvoice + "')");
            // The anchor supplier's query list is read with a token holding only its gid.
            var supplier = Api.Get(api + "Getanchorsupplierqueryfrominstitution?name=" + buyer.InstName, Api.Token("anchorsupplier_gid", anchorsupplier));
            Assert.Equal("S-" + refno, (string)supplier["query"].Single()["refno"]);
        }

        [Fact]
        public void A_query_to_the_supplier_is_open_until_answered()
        {
            var buyer = new Buyer();
            string invoice = buyer.Invoice(100), supplier = Api.NewGid("SP");

            // The query text is URL-encoded: %20 is a space and %5C a backslash, so the stored
            // text must keep D:\lots whole.
            Assert.True((bool)Api.Get(api + "rasiequerytosupplier?invoiceapproval_gid=" + invoice + "&query=Which%20lot%20of%20D:%5Clots&rasiedby=Anchor%20Buyer", buyer.Token)["status"]);
            var open = Api.Get(api + "querysummaryforsupplier?invoiceapproval_gid=" + invoice, buyer.Token)["querylist"].Single();
            // A new query is Open and tied to the buyer's supplier.
            Assert.Equal("Which lot of D:\\lots/Open/" + buyer.Supplier, open["query"] + "/" + open["querystatus"] + "/" + open["supplier_gid"]);

            Assert.True((bool)Api.Get(api + "Replytoquerytoanchor?anchorbuyersupplierquery_gid=" + open["anchorbuyersupplierquery_gid"] + "&responsequery=Lot%207", buyer.Token)["status"]);
            var closed = Api.Get(api + "querysummaryforsupplier?invoiceapproval_gid=" + invoice, buyer.Token)["querylist"].Single();
            // A reply closes the query.
            Assert.Equal("Lot 7/Close", closed["queryresponse"] + "/" + closed["querystatus"]);

            Api.Get(api + "rasiequerytosupplier?invoiceapproval_gid=" + invoice + "&query=More&rasiedby=Supplier", Api.Token("supplier_gid", supplier));
            // When a supplier token raises the query, created_by becomes the supplier gid.
            Assert.Equal(supplier, Api.Scalar("select created_by from abm_trn_tanchorbuyersupplierquery where query='More' and invoiceapproval_gid='" + invoice + "'"));
        }

        [Fact]
        public void Reference_checks_answer_false_for_a_reference_in_use()
        {
            var buyer = new Buyer();
            string refno = Api.NewGid("R"), supplierrefno = Api.NewGid("S");
            buyer.Invoice(100, refno);
            // A supplier-side invoice reference, present in asm_trn_tsupplierinvoice only.
            Api.Sql("insert into asm_trn_tsupplierinvoice(invoice_gid,supplierinvoice_refno) values('" + Api.NewGid("SI") + "','" + supplierrefno + "')");

            // Getqurysummary takes a buyer reference in invoiceapproval_gid and answers false when
            // it is in use.
            Assert.False((bool)Api.Get(api + "Getqurysummary?invoiceapproval_gid=" + refno, buyer.Token)["status"]);
            Assert.True((bool)Api.Get(api + "Getqurysummary?invoiceapproval_gid=" + Api.NewGid("R"), buyer.Token)["status"]);
            foreach (string action in new[] { "AnchorSuplierRefNo", "AnchorBuyerRefNo" })
            {
                // Both actions answer false for the supplier-side reference and true for the buyer
                // reference, which is only in the buyer invoice table.
                Assert.False((bool)Api.Get(api + action + "?supplierinvoice_refno=" + supplierrefno, buyer.Token)["status"]);
                Assert.True((bool)Api.Get(api + action + "?supplierinvoice_refno=" + refno, buyer.Token)["status"]);
            }
        }

        [Fact]
        public void Logos_of_a_contact_and_of_the_institution_of_the_token()
        {
            var buyer = new Buyer();
            Api.Sql("update bsb_mst_tcontact set logo_path='logos/s.png' where contact_gid='" + buyer.Supplier + "'",
                "update bsb_mst_tinstitution set logo_path='logos/i.png' where institution_gid='" + buyer.Inst + "'");

            // The contact's logo, looked up by the user_gid passed in the query string.
            Assert.Equal("logos/s.png", (string)Api.Get(api + "GetAnchorbuyerLogosummary?user_gid=" + buyer.Supplier, buyer.Token)["logo_path"]);
            // A token holding only the institution gid gets that institution's logo.
            Assert.Equal("logos/i.png", (string)Api.Get(api + "GetinstitutionLogosummary", Api.Token("institution_gid", buyer.Inst))["logo"]);
        }
    }
}
