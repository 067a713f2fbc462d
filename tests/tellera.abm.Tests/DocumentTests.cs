/*
 * Uploads invoice documents as multipart forms through both invoice controllers. It then checks
 * the database rows, the blob contents, and the listing and deleting endpoints. It also checks
 * that another buyer's token sees and deletes nothing. Stored file paths begin with the container
 * name, which Blob strips to read the blob back.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Newtonsoft.Json.Linq;
using Xunit;

namespace tellera.abm.Tests
{
    // Invoice documents in blob storage (Azurite here).
    public class DocumentTests
    {
        /// <summary>
        /// The development storage account. The container name is also the first segment of each
        /// stored file_path.
        /// </summary>
        static readonly CloudBlobContainer blobs = CloudStorageAccount.Parse("UseDevelopmentStorage=true").CreateCloudBlobClient().GetContainerReference("frpdocument");

        public DocumentTests()
        {
            // xUnit builds a new instance for each test, so this runs before every test;
            // CreateIfNotExists makes the repeats harmless.
            blobs.CreateIfNotExists();
            // Adds company C01 only when the company table is empty; the supplier summary test
            // expects C01 in the upload path.
            Api.Sql("insert into adm_mst_tcompany select 'C01' from dual where not exists (select 1 from adm_mst_tcompany)");
        }

        static JObject Upload(string path, string token, string[] fields, params string[] files)
        {
            var form = new MultipartFormDataContent();
            // fields alternates names and values: index i is the form name and i+1 its value.
            for (int i = 0; i < fields.Length; i += 2) form.Add(new StringContent(fields[i + 1]), fields[i]);
            // files alternates file names and contents. The parts are named file0, file2 and so
            // on, with each text sent as ASCII bytes.
            for (int i = 0; i < files.Length; i += 2) form.Add(new ByteArrayContent(Encoding.ASCII.GetBytes(files[i + 1])), "file" + i, files[i]);
            return Api.Read(Api.Send(new HttpRequestMessage(HttpMethod.Post, path) { Content = form }, token));
        }

        static string Blob(string file_path)
        {
            // Drops the leading frpdocument/ segment to get the blob name.
            return blobs.GetBlockBlobReference(file_path.Substring("frpdocument/".Length)).DownloadText();
        }

        [Fact]
        public void Documents_of_an_invoice_are_stored_listed_and_deleted()
        {
            var buyer = new Buyer();
            string invoice = buyer.Invoice(100);

            // filelist gives the document names in file order, split on +: bill.pdf becomes
            // Invoice and lines.csv becomes Sheet.
            var answer = Upload("AbmTrnAnchorbuyerinvoice/AddBuyerinvoiceDocumentUpload", buyer.Token,
                new[] { "anchorbuyer2tag_gid", buyer.Tag, "invoiceapproval_gid", invoice, "filelist", "Invoice+Sheet", "project_flag", "Default" },
                "bill.pdf", "%PDF-1.4 bill", "lines.csv", "item,qty\nbolt,4\n");

            Assert.Equal("Invoice Uploaded Successfully", (string)answer["message"]);
            string rows = "select group_concat(concat(docupload_name,'|',docupload_type,'|',file_path,'|',buyerinvoiceupload_gid) order by buyerinvoiceupload_gid) from abm_trn_tbuyerinvoicedocument where invoiceapproval_gid='" + invoice + "'";
            // group_concat returns one string. Splitting rows on commas and fields on bars gives
            // name, type, file path and gid.
            var stored = Api.Scalar(rows).Split(',').Select(r => r.Split('|')).ToArray();
            Assert.Equal(new[] { "Invoice/bill.pdf", "Sheet/lines.csv" }, stored.Select(r => r[0] + "/" + r[1]));
            Assert.Equal("%PDF-1.4 bill", Blob(stored[0][2]));
            Assert.Equal("item,qty\nbolt,4\n", Blob(stored[1][2]));

            var listed = Api.Get("AbmTrnAnchorbuyerinvoice/GetBuyerinvoiceDocsummary?invoiceapproval_gid=" + invoice, buyer.Token)["document_list"];
            // The listing shows the later upload first, and its paths no longer carry the
            // container segment.
            Assert.Equal(new[] { "Sheet", "Invoice" }, listed.Select(d => (string)d["docupload_name"]));
            Assert.DoesNotContain(listed, d => ((string)d["file_path"]).Contains("frpdocument"));
            Assert.Equal(2, Api.Get("AbmTrnSupplierSummary/GetBuyerinvoiceDocsummary?invoiceapproval_gid=" + invoice, buyer.Token)["document_list"].Count());
            string other = new Buyer().Token;
            // Another buyer's token gets a null list from both controllers rather than an error.
            foreach (string controller in new[] { "AbmTrnAnchorbuyerinvoice/", "AbmTrnSupplierSummary/" })
                Assert.Null(Api.Get(controller + "GetBuyerinvoiceDocsummary?invoiceapproval_gid=" + invoice, other)["document_list"].ToObject<object>());
            // That token cannot delete the document either; the owner's delete below still
            // succeeds.
            Assert.False((bool)Api.Get("AbmTrnAnchorbuyerinvoice/DocumentDelete?buyerinvoiceupload_gid=" + stored[0][3], other)["status"]);

            Assert.Equal("Document Deleted Successfully", (string)Api.Get("AbmTrnAnchorbuyerinvoice/DocumentDelete?buyerinvoiceupload_gid=" + stored[0][3], buyer.Token)["message"]);
            Assert.Equal("Sheet", (string)Api.Get("AbmTrnAnchorbuyerinvoice/GetBuyerinvoiceDocsummary?invoiceapproval_gid=" + invoice, buyer.Token)["document_list"].Single()["docupload_name"]);
            // An unknown document gid gives an error message, not a failed HTTP status.
            Assert.Equal("Error Occured While Deleting the Document", (string)Api.Get("AbmTrnAnchorbuyerinvoice/DocumentDelete?buyerinvoiceupload_gid=none", buyer.Token)["message"]);
        }

        [Fact]
        public void A_supplier_summary_invoice_and_its_documents_show_in_its_summaries()
        {
            var buyer = new Buyer();
            // This controller takes the amount with a thousands separator and the date as
            // dd-MM-yyyy, so 07-02-2026 is stored as 2026-02-07. An Approved status also gets an
            // approval date.
            var added = Api.Post("AbmTrnSupplierSummary/AddBuyerinvoice", buyer.Token, new
            {
                invoiceref_no = "BSB-1", anchorbuyer2tag_gid = buyer.Tag, invoice_amount = "2,500.00", invoice_date = "07-02-2026", approval_status = "Approved"
            });
            string invoice = (string)added["message"];
            Assert.Equal("2500.00/2026-02-07/Approved/1", Api.Scalar("select concat(buyerinvoice_amount,'/',buyerinvoice_date,'/',approval_status,'/',anchorbuyerapproval_date is not null) from abm_trn_tbuyerinvoice where invoiceapproval_gid='" + invoice + "'"));
            Assert.Equal(invoice, (string)Api.Get("AbmTrnSupplierSummary/Buyerinvoice", buyer.Token)["buyerinvoicelist"].Single()["invoiceapproval_gid"]);
            // The 40000 sub-limit less the 2500 invoice leaves 37500.
            Assert.Equal("37500", (string)Api.Get("AbmTrnSupplierSummary/Buyerinvoicesummary?anchorbuyer2tag_gid=" + buyer.Tag, buyer.Token)["available_amount"]);

            // This controller names the invoice field buyerinvoice_gid rather than
            // invoiceapproval_gid.
            var answer = Upload("AbmTrnSupplierSummary/AddBuyerinvoiceDocumentUpload", buyer.Token,
                new[] { "anchorbuyer2tag_gid", buyer.Tag, "buyerinvoice_gid", invoice, "filelist", "Invoice", "project_flag", "Default" }, "scan.png", "PNG scan");

            Assert.Equal("Invoice Uploaded Successfully", (string)answer["message"]);
            var document = Api.Get("AbmTrnSupplierSummary/GetBuyerinvoiceDocsummary?invoiceapproval_gid=" + invoice, buyer.Token)["document_list"].Single();
            Assert.Equal("Invoice/scan.png", document["docupload_name"] + "/" + document["docupload_type"]);
            string path = Api.Scalar("select file_path from abm_trn_tbuyerinvoicedocument where invoiceapproval_gid='" + invoice + "'");
            // The path is the container, then the company, then BSB/BuyerInvoice.
            Assert.StartsWith("frpdocument/C01/BSB/BuyerInvoice/", path);
            Assert.Equal("PNG scan", Blob(path));
        }

        [Fact]
        public void A_file_of_a_kind_not_allowed_or_an_executable_is_refused_and_not_stored()
        {
            var buyer = new Buyer();
            string invoice = buyer.Invoice(100);
            // Counts all blobs before the uploads. Tests run one at a time, so any change could
            // only come from these uploads.
            int before = blobs.ListBlobs(useFlatBlobListing: true).Count();
            var fields = new[] { "anchorbuyer2tag_gid", buyer.Tag, "invoiceapproval_gid", invoice, "filelist", "Invoice", "project_flag", "Default" };

            // First an .exe holding plain text. Then allowed extensions whose content opens with
            // the headers of a Windows executable, an ELF binary and a shell script. Each must be
            // refused.
            foreach (var file in new[] { new[] { "setup.exe", "plain text" }, new[] { "bill.pdf", "MZ\u0090\0program" }, new[] { "notes.txt", "\u007fELF\u0002" }, new[] { "run.csv", "#!/bin/sh" } })
                Assert.Equal("File format is not supported", (string)Upload("AbmTrnAnchorbuyerinvoice/AddBuyerinvoiceDocumentUpload", buyer.Token, fields, file)["message"]);
            Assert.Equal("File format is not supported", (string)Upload("AbmTrnSupplierSummary/AddBuyerinvoiceDocumentUpload", buyer.Token,
                new[] { "anchorbuyer2tag_gid", buyer.Tag, "buyerinvoice_gid", invoice, "filelist", "Invoice", "project_flag", "Default" }, "setup.exe", "plain text")["message"]);

            Assert.Equal("0", Api.Scalar("select count(*) from abm_trn_tbuyerinvoicedocument where invoiceapproval_gid='" + invoice + "'"));
            // A refused upload leaves neither a document row nor a blob behind.
            Assert.Equal(before, blobs.ListBlobs(useFlatBlobListing: true).Count());
        }
    }
}
