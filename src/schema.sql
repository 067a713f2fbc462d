-- tellera.abm: the tables its SQL reads and writes (MariaDB; server runs with lower_case_table_names=1).
CREATE TABLE adm_mst_ttoken (token varchar(256) PRIMARY KEY, user_gid varchar(64), anchorbuyer_gid varchar(64),
  anchorsupplier_gid varchar(64), supplier_gid varchar(64), institution_gid varchar(64));
CREATE TABLE adm_mst_tgidcounter (prefix varchar(16) PRIMARY KEY, last_value int NOT NULL);
CREATE TABLE adm_trn_teditlog (editlog_id int AUTO_INCREMENT PRIMARY KEY, reference_gid varchar(64), screen_name varchar(128),
  table_name varchar(128), column_name varchar(128), old_value text, new_value text, updated_by varchar(64), updated_date datetime);
CREATE TABLE adm_mst_tanchorbuyermodule (module_gid varchar(64) PRIMARY KEY, module_name varchar(256), sref varchar(256),
  menu_level varchar(8), module_gid_parent varchar(64), display_order varchar(8));
CREATE TABLE adm_mst_tcompany (company_code varchar(64));
CREATE TABLE adm_mst_tuser (user_gid varchar(64) PRIMARY KEY, user_code varchar(64), user_firstname varchar(128), user_lastname varchar(128));
CREATE TABLE hrm_mst_temployee (employee_gid varchar(64) PRIMARY KEY, user_gid varchar(64));

CREATE TABLE bsb_mst_tinstitution (institution_gid varchar(64) PRIMARY KEY, lgltrade_name varchar(256), status char(1) DEFAULT 'Y',
  activation_flag varchar(8), logo_path varchar(512));
CREATE TABLE bsb_mst_tanchorbuyer (anchorbuyer_gid varchar(64) PRIMARY KEY, institution_gid varchar(64), anchorbuyer_code varchar(64),
  lgltrade_name varchar(256), amount decimal(18,2), rdbinterchangeability char(1), status char(1) DEFAULT 'Y', corporate_pan_no varchar(32),
  udayam_reg_no varchar(64), cin varchar(64), contact_person_name varchar(256), mobile_no varchar(32), logo_path varchar(512), logo_name varchar(256));
CREATE TABLE bsb_mst_tanchorbuyerforinstitution (anchorbuyer_gid varchar(64), institution_gid varchar(64), amount decimal(18,2),
  rdbinterchangeability char(1), status char(1) DEFAULT 'Y', PRIMARY KEY (anchorbuyer_gid, institution_gid));
CREATE TABLE bsb_mst_tanchorbuyer2tagsupplier (anchorbuyer2tag_gid varchar(64) PRIMARY KEY, anchorbuyer_gid varchar(64),
  institution_gid varchar(64), supplier_gid varchar(64), supplier_name varchar(256), contact_type varchar(64),
  sub_limit decimal(18,2), status char(1) DEFAULT 'Y');
CREATE TABLE bsb_mst_tanchorbuyer2gst (anchorbuyer2gst_gid varchar(64) PRIMARY KEY, anchorbuyer_gid varchar(64), gst_no varchar(32),
  gst_location varchar(256), gst_state varchar(128), gst_state_code varchar(8));
CREATE TABLE bsb_mst_tanchorbuyer2address (anchorbuyer2address_gid varchar(64) PRIMARY KEY, anchorbuyer_gid varchar(64),
  address_type varchar(64), address1 varchar(256), address2 varchar(256), city varchar(128), state varchar(128), postal_code varchar(16),
  country_name varchar(128), Taluk varchar(128), LandMark varchar(256), District varchar(128), latitude varchar(32), longitude varchar(32),
  primary_status varchar(8));
CREATE TABLE bsb_mst_tbuyer (buyer_gid varchar(64) PRIMARY KEY, buyer_ref_no varchar(64));
CREATE TABLE bsb_mst_tsupplier (supplier_gid varchar(64) PRIMARY KEY);
CREATE TABLE bsb_mst_tcontact (contact_gid varchar(64) PRIMARY KEY, contact_ref_no varchar(64), contact_type varchar(64),
  contact_person_name varchar(256), mobile_no varchar(32), first_name varchar(128), middle_name varchar(128), last_name varchar(128),
  address1 varchar(256), address2 varchar(256), city varchar(128), state varchar(128), postal_code varchar(16), country_name varchar(128),
  logo_path varchar(512));
CREATE TABLE bsb_mst_tcontact2address (contact2address_id int AUTO_INCREMENT PRIMARY KEY, contact_gid varchar(64), address_type varchar(64),
  address1 varchar(256), address2 varchar(256), city varchar(128), state varchar(128), postal_code varchar(16), country_name varchar(128),
  Taluk varchar(128), LandMark varchar(256), District varchar(128), latitude varchar(32), longitude varchar(32));
CREATE TABLE bsb_mst_tcontact2mobileno (contact2mobileno_id int AUTO_INCREMENT PRIMARY KEY, contact_gid varchar(64), mobile_no varchar(32));

CREATE TABLE abm_trn_tbuyerinvoice (invoiceapproval_gid varchar(64) PRIMARY KEY, institution_gid varchar(64), institution_name varchar(256),
  anchorbuyer_gid varchar(64), anchorbuyer_name varchar(256), supplier_gid varchar(64), supplier_name varchar(256), anchorbuyer2tag_gid varchar(64),
  sub_limit decimal(18,2), buyerinvoice_refno varchar(128), buyerinvoice_amount decimal(18,2), buyerinvoice_date date,
  invoiceuploadedby varchar(64), approval_status varchar(32), anchorbuyerapproval_date datetime, status varchar(32),
  destination varchar(256), dispatched varchar(256), termsofdelivery varchar(512),
  anchorbuyerapprove varchar(32) DEFAULT 'Pending', supplierapprove varchar(32) DEFAULT 'Pending', institution_flag char(1) DEFAULT 'N',
  disbursementflag char(1), created_by varchar(64), created_date datetime, updated_by varchar(64), updated_date datetime);
CREATE TABLE abm_trn_tbuyerinvoicedocument (buyerinvoiceupload_gid varchar(64) PRIMARY KEY, fileupload_gid varchar(64),
  invoiceapproval_gid varchar(64), anchorbuyer2tag_gid varchar(64), docupload_type varchar(256), docupload_name varchar(256),
  file_path varchar(512), created_by varchar(64), created_date datetime);
CREATE TABLE abm_trn_tanchorbuyerinstitutionquery (anchorbuyerinstitutionquery_gid varchar(64) PRIMARY KEY, invoiceapproval_gid varchar(64),
  anchorbuyer_gid varchar(64), institution_gid varchar(64), query text, status char(1) DEFAULT 'Y', queryresponse text,
  responsedate datetime, response_by varchar(128), user_gid varchar(64), created_by varchar(64), created_date datetime);
CREATE TABLE abm_trn_tanchorbuyersupplierquery (anchorbuyersupplierquery_gid varchar(64) PRIMARY KEY, invoiceapproval_gid varchar(64),
  anchorbuyer_gid varchar(64), supplier_gid varchar(64), query text, status char(1) DEFAULT 'Y', queryresponse text,
  responsedate datetime, response_by varchar(128), created_by varchar(64), created_date datetime);

CREATE TABLE asm_trn_tsupplierinvoice (invoice_gid varchar(64) PRIMARY KEY, anchorsupplier_gid varchar(64), institution_gid varchar(64),
  supplierinvoice_refno varchar(128));
CREATE TABLE asm_trn_tanchorsupplierinstitutionquery (anchorsupplierinstitutionquery_gid varchar(64) PRIMARY KEY,
  invoiceapproval_gid varchar(64), status char(1) DEFAULT 'Y');
CREATE TABLE ins_trn_disbursementdetails (disbursement_id int AUTO_INCREMENT PRIMARY KEY, institution_gid varchar(64),
  anchorbuyer_gid varchar(64), supplier_gid varchar(64), disbursement_amount decimal(18,2));
CREATE TABLE ins_trn_trepaymentdetailsforsupplier (repayment_id int AUTO_INCREMENT PRIMARY KEY, institution_gid varchar(64),
  anchorbuyer_gid varchar(64), supplier_gid varchar(64), principleamount decimal(18,2));
