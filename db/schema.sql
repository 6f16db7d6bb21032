-- The program's database as it stood before Program.Upgrade's steps: the tables and columns
-- that the upgrade adds are left to it. Every table keys on _auto_id; -1 in a reference means none.

-- Donation side
CREATE TABLE [Donation] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [don_code] nvarchar(50) NULL,
    [don_number1] nvarchar(50) NULL,
    [don_number2] nvarchar(50) NULL,
    [don_cus_auto_id] bigint NULL,
    [don_doe_auto_id] bigint NULL,
    [don_comp_auto_id] bigint NULL,
    [don_date] datetime NULL,
    [don_amount] decimal(18,4) NULL,
    [don_name] nvarchar(255) NULL,
    [don_type_auto_id] bigint NULL,
    [don_method_auto_id] bigint NULL,
    [don_print_count] int NULL,
    [don_print_datetime] datetime NULL,
    [don_remark] nvarchar(MAX) NULL,
    [don_status] int NULL,
    [don_usr_auto_id] bigint NULL,
    [don_enabled] int NULL,
    [don_timestamp] datetime NULL
)
GO
CREATE TABLE [Customer] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [cus_code] nvarchar(50) NULL,
    [cus_number] nvarchar(50) NULL,
    [cus_name] nvarchar(255) NULL,
    [cus_othername] nvarchar(255) NULL,
    [cus_othername2] nvarchar(255) NULL,
    [cus_alias] nvarchar(255) NULL,
    [cus_main_contact] nvarchar(255) NULL,
    [cus_tel] nvarchar(50) NULL,
    [cus_tel2] nvarchar(50) NULL,
    [cus_tel3] nvarchar(50) NULL,
    [cus_email] nvarchar(255) NULL,
    [cus_postcode] nvarchar(50) NULL,
    [cus_address] nvarchar(MAX) NULL,
    [cus_address1] nvarchar(MAX) NULL,
    [cus_address2] nvarchar(MAX) NULL,
    [cus_area_auto_id] bigint NULL,
    [cus_remark] nvarchar(MAX) NULL,
    [cus_hkid] nvarchar(50) NULL,
    [cus_register] nvarchar(255) NULL,
    [cus_fax] nvarchar(50) NULL,
    [cus_others] nvarchar(MAX) NULL,
    [cus_contact_name] nvarchar(255) NULL,
    [cus_contact_tel] nvarchar(50) NULL,
    [cus_notice] nvarchar(MAX) NULL,
    [cus_marketing] int NULL,
    [cus_datetime] datetime NULL,
    [cus_type_auto_id] bigint NULL,
    [cus_login] nvarchar(50) NULL,
    [cus_password] nvarchar(50) NULL,
    [cus_barcode] nvarchar(50) NULL,
    [cus_adddate] datetime NULL,
    [cus_updatedate] datetime NULL,
    [cus_gender] int NULL,
    [cus_dob] datetime NULL,
    [cus_organization] nvarchar(255) NULL,
    [cus_position] nvarchar(255) NULL,
    [cus_profession] nvarchar(255) NULL,
    [cus_specialty] nvarchar(255) NULL,
    [cus_religion] nvarchar(255) NULL,
    [cus_enabled] int NULL
)
GO
CREATE TABLE [Donee] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [doe_code] nvarchar(50) NULL,
    [doe_name1] nvarchar(255) NULL,
    [doe_name2] nvarchar(255) NULL,
    [doe_sick_auto_id] bigint NULL,
    [doe_startdate] datetime NULL,
    [doe_cancer_type] nvarchar(255) NULL,
    [doe_hospital] nvarchar(255) NULL,
    [doe_period_auto_id] bigint NULL,
    [doe_isfriend] int NULL,
    [doe_decease] int NULL,
    [doe_remark] nvarchar(MAX) NULL,
    [doe_enabled] int NULL,
    [doe_type_auto_id] bigint NULL
)
GO
CREATE TABLE [Company] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [comp_code] nvarchar(50) NULL,
    [comp_name1] nvarchar(255) NULL
)
GO
CREATE TABLE [Listings] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [lst_name] nvarchar(255) NULL,
    [lst_othername] nvarchar(255) NULL,
    [lst_index] int NULL,
    [lst_type] int NULL,
    [lst_enabled] int NULL
)
GO
CREATE TABLE [ChartOfAccount] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [coa_code] nvarchar(50) NULL,
    [coa_name] nvarchar(255) NULL,
    [coa_othername] nvarchar(255) NULL,
    [coa_kind] int NULL,
    [coa_parent_auto_id] int NULL,
    [coa_enabled] int NULL,
    [coa_balance] decimal(18,4) NULL
)
GO
CREATE TABLE [CustomerDonation] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [cud_method_auto_id] bigint NULL,
    [cud_type_auto_id] bigint NULL,
    [cud_cardtype_auto_id] bigint NULL,
    [cud_cus_auto_id] bigint NULL
)
GO
-- The memberships a member can hold, created as Program.Upgrade creates it (the upgrade adds
-- mem_nocode), with the two that the code names.
CREATE TABLE [Membership] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [mem_caption] nvarchar(50) NOT NULL,
    [mem_index] int NOT NULL,
    [mem_enabled] int NOT NULL,
    [mem_autocode] nvarchar(50) NOT NULL,
    [mem_remark] nvarchar(MAX) NOT NULL
)
GO
INSERT INTO [Membership] ([mem_caption], [mem_index], [mem_enabled], [mem_autocode], [mem_remark])
VALUES ('泰山之友', 1, 1, '', '')
GO
INSERT INTO [Membership] ([mem_caption], [mem_index], [mem_enabled], [mem_autocode], [mem_remark])
VALUES ('生命之光', 2, 1, '', '')
GO
CREATE TABLE [LocationArea] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [loc_code] nvarchar(50) NULL,
    [loc_name1] nvarchar(255) NULL,
    [loc_name2] nvarchar(255) NULL,
    [loc_remark] nvarchar(MAX) NULL,
    [loc_area_auto_id] bigint NULL
)
GO

-- Users, their rights and the settings
CREATE TABLE [User] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [usr_login] nvarchar(50) NULL,
    [usr_password] nvarchar(50) NULL,
    [usr_name] nvarchar(255) NULL,
    [usr_admin] int NULL,
    [usr_enabled] int NULL,
    [usr_ip] nvarchar(50) NULL,
    [usr_isin] int NULL,
    [usr_ping] datetime NULL
)
GO
CREATE TABLE [SecurityList] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [sec_key] nvarchar(255) NULL,
    [sec_name] nvarchar(255) NULL,
    [sec_parent_auto_id] bigint NULL
)
GO
CREATE TABLE [UserSecurity] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [uss_usr_auto_id] bigint NULL,
    [uss_sec_auto_id] bigint NULL
)
GO
CREATE TABLE [Setting] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [set_key] nvarchar(255) NULL,
    [set_value] nvarchar(MAX) NULL
)
GO

-- Flat, car and accounting side
CREATE TABLE [Building] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [blg_name] nvarchar(255) NULL,
    [blg_othername] nvarchar(255) NULL,
    [blg_address] nvarchar(MAX) NULL,
    [blg_lst_auto_id] bigint NULL,
    [blg_fee] decimal(18,4) NULL,
    [blg_prefix] nvarchar(50) NULL,
    [blg_nextnumber] bigint NULL,
    [blg_enabled] int NULL
)
GO
CREATE TABLE [Owner] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [own_name] nvarchar(255) NULL,
    [own_othername] nvarchar(255) NULL,
    [own_contact] nvarchar(255) NULL,
    [own_tel] nvarchar(50) NULL,
    [own_fax] nvarchar(50) NULL,
    [own_email] nvarchar(255) NULL,
    [own_address] nvarchar(MAX) NULL,
    [own_remark] nvarchar(MAX) NULL,
    [own_account] nvarchar(255) NULL,
    [own_payable] nvarchar(255) NULL,
    [own_enabled] int NULL,
    [own_type] int NULL
)
GO
CREATE TABLE [Flat] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [flat_blg_auto_id] bigint NULL,
    [flat_code] nvarchar(50) NULL,
    [flat_contract] nvarchar(50) NULL,
    [flat_floor] nvarchar(50) NULL,
    [flat_block] nvarchar(50) NULL,
    [flat_number] nvarchar(50) NULL,
    [flat_copy] decimal(18,4) NULL,
    [flat_size1] decimal(18,4) NULL,
    [flat_size2] decimal(18,4) NULL,
    [flat_width] decimal(18,4) NULL,
    [flat_lenght] decimal(18,4) NULL,
    [flat_cus_auto_id] bigint NULL,
    [flat_company] nvarchar(255) NULL,
    [flat_lst_auto_id] bigint NULL,
    [flat_startdate] datetime NULL,
    [flat_enddate] datetime NULL,
    [flat_balance] decimal(18,4) NULL,
    [flat_autopay] int NULL,
    [flat_account] nvarchar(255) NULL,
    [flat_maxlimit] decimal(18,4) NULL,
    [flat_remark] nvarchar(MAX) NULL,
    [flat_rental_size1] decimal(18,4) NULL,
    [flat_manage_size1] decimal(18,4) NULL,
    [flat_rental_size2] decimal(18,4) NULL,
    [flat_manage_size2] decimal(18,4) NULL,
    [flat_rental_price] decimal(18,4) NULL,
    [flat_manage_price] decimal(18,4) NULL,
    [flat_electric_price] decimal(18,4) NULL,
    [flat_water_price] decimal(18,4) NULL,
    [flat_lastupdate] datetime NULL,
    [flat_usr_auto_id] bigint NULL,
    [flat_timestamp] datetime NULL,
    [flat_years] decimal(18,4) NULL,
    [flat_increase] decimal(18,4) NULL,
    [flat_enabled] int NULL,
    [flat_own_auto_id] bigint NULL,
    [flat_base_auto_id] bigint NULL,
    [flat_type] int NULL,
    [flat_fulladdress] nvarchar(MAX) NULL,
    [flat_register_date] datetime NULL,
    [flat_audit_date] datetime NULL,
    [flat_mortgage_done] int NULL
)
GO
CREATE TABLE [FlatPayment] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [flp_flat_auto_id] bigint NULL,
    [flp_coa_auto_id] bigint NULL,
    [flp_date] datetime NULL,
    [flp_amount] decimal(18,4) NULL,
    [flp_interest] decimal(18,4) NULL,
    [flp_total] decimal(18,4) NULL,
    [flp_pay_auto_id] bigint NULL,
    [flp_remark] nvarchar(MAX) NULL,
    [flp_eve_auto_id] bigint NULL,
    [flp_bank_auto_id] bigint NULL
)
GO
CREATE TABLE [FlatMortgage] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [mor_flat_auto_id] bigint NULL,
    [mor_bank_auto_id] bigint NULL,
    [mor_load] nvarchar(255) NULL,
    [mor_account] nvarchar(255) NULL,
    [mor_price] decimal(18,4) NULL,
    [mor_period] decimal(18,4) NULL,
    [mor_enddate] datetime NULL,
    [mor_interest] decimal(18,4) NULL,
    [mor_rate] decimal(18,4) NULL,
    [mor_land] decimal(18,4) NULL,
    [mor_fee] decimal(18,4) NULL,
    [mor_insur_price] decimal(18,4) NULL,
    [mor_insur_no] nvarchar(255) NULL,
    [mor_insur_policy] nvarchar(255) NULL,
    [mor_insur_enddate] datetime NULL,
    [mor_remark] nvarchar(MAX) NULL,
    [mor_loan] decimal(18,4) NULL,
    [mor_insur_fire] decimal(18,4) NULL,
    [mor_fire_price] decimal(18,4) NULL,
    [mor_fire_no] nvarchar(255) NULL,
    [mor_fire_policy] nvarchar(255) NULL,
    [mor_fire_enddate] datetime NULL
)
GO
CREATE TABLE [FlatExpense] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [exp_flat_auto_id] bigint NULL,
    [exp_grp_auto_id] bigint NULL,
    [exp_flr_auto_id] bigint NULL,
    [exp_acc_auto_id] bigint NULL,
    [exp_type] int NULL,
    [exp_date] datetime NULL,
    [exp_amount] decimal(18,4) NULL,
    [exp_inv_auto_id] bigint NULL,
    [exp_remark] nvarchar(MAX) NULL
)
GO
CREATE TABLE [FlatRules] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [flr_flat_auto_id] bigint NULL,
    [flr_acc_auto_id] bigint NULL,
    [flr_index] int NULL,
    [flr_name] nvarchar(255) NULL,
    [flr_displayname] nvarchar(255) NULL,
    [flr_amount] decimal(18,4) NULL,
    [flr_day] int NULL,
    [flr_interval] int NULL,
    [flr_repeat] int NULL,
    [flr_enabled] int NULL
)
GO
CREATE TABLE [FlatRef] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [ref_flat_auto_id] bigint NULL,
    [ref_1] nvarchar(MAX) NULL, [ref_2] nvarchar(MAX) NULL, [ref_3] nvarchar(MAX) NULL, [ref_4] nvarchar(MAX) NULL,
    [ref_5] nvarchar(MAX) NULL, [ref_6] nvarchar(MAX) NULL, [ref_7] nvarchar(MAX) NULL, [ref_8] nvarchar(MAX) NULL,
    [ref_9] nvarchar(MAX) NULL, [ref_10] nvarchar(MAX) NULL, [ref_11] nvarchar(MAX) NULL, [ref_12] nvarchar(MAX) NULL,
    [ref_13] nvarchar(MAX) NULL, [ref_14] nvarchar(MAX) NULL, [ref_15] nvarchar(MAX) NULL, [ref_16] nvarchar(MAX) NULL,
    [ref_17] nvarchar(MAX) NULL, [ref_18] nvarchar(MAX) NULL, [ref_19] nvarchar(MAX) NULL, [ref_20] nvarchar(MAX) NULL,
    [ref_21] nvarchar(MAX) NULL, [ref_22] nvarchar(MAX) NULL, [ref_23] nvarchar(MAX) NULL, [ref_24] nvarchar(MAX) NULL,
    [ref_25] nvarchar(MAX) NULL, [ref_26] nvarchar(MAX) NULL, [ref_27] nvarchar(MAX) NULL, [ref_28] nvarchar(MAX) NULL,
    [ref_29] nvarchar(MAX) NULL, [ref_30] nvarchar(MAX) NULL, [ref_31] nvarchar(MAX) NULL, [ref_32] nvarchar(MAX) NULL,
    [ref_33] nvarchar(MAX) NULL, [ref_34] nvarchar(MAX) NULL, [ref_35] nvarchar(MAX) NULL, [ref_36] nvarchar(MAX) NULL,
    [ref_37] nvarchar(MAX) NULL, [ref_38] nvarchar(MAX) NULL, [ref_39] nvarchar(MAX) NULL, [ref_40] nvarchar(MAX) NULL,
    [ref_remark1] nvarchar(MAX) NULL,
    [ref_remark2] nvarchar(MAX) NULL,
    [ref_remark3] nvarchar(MAX) NULL,
    [ref_remark4] nvarchar(MAX) NULL,
    [ref_remark5] nvarchar(MAX) NULL
)
GO
CREATE TABLE [FlatContact] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [flc_flat_auto_id] bigint NULL,
    [flc_index] int NULL,
    [flc_contact] nvarchar(255) NULL,
    [flc_depart_auto_id] bigint NULL,
    [flc_tel1] nvarchar(50) NULL,
    [flc_tel2] nvarchar(50) NULL,
    [flc_email] nvarchar(255) NULL,
    [flc_fax] nvarchar(50) NULL,
    [flc_address] nvarchar(MAX) NULL,
    [flc_remark] nvarchar(MAX) NULL
)
GO
CREATE TABLE [FlatCarContract] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [fcc_flat_auto_id] bigint NULL,
    [fcc_cus_auto_id] bigint NULL,
    [fcc_date] datetime NULL,
    [fcc_startdate] datetime NULL,
    [fcc_enddate] datetime NULL,
    [fcc_driver] nvarchar(255) NULL,
    [fcc_subdriver1] nvarchar(255) NULL,
    [fcc_subdriver2] nvarchar(255) NULL
)
GO
CREATE TABLE [Event] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [eve_type_auto_id] bigint NULL,
    [eve_startdate] datetime NULL,
    [eve_enddate] datetime NULL,
    [eve_year] int NULL,
    [eve_month] int NULL,
    [eve_day] int NULL,
    [eve_remark] nvarchar(255) NULL,
    [eve_parent_auto_id] bigint NULL,
    [eve_enabled] int NULL,
    [eve_forecolor] int NULL,
    [eve_backcolor] int NULL,
    [eve_type] int NULL,
    [eve_done] int NULL
)
GO
CREATE TABLE [Account] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [acc_name] nvarchar(255) NULL,
    [acc_grp_auto_id] bigint NULL,
    [acc_coa_auto_id] bigint NULL
)
GO
CREATE TABLE [AccountGroup] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [grp_name] nvarchar(255) NULL,
    [grp_code] nvarchar(50) NULL,
    [grp_accname] nvarchar(255) NULL
)
GO
CREATE TABLE [PaymentLot] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [plot_bank_auto_id] bigint NULL,
    [plot_date] datetime NULL
)
GO
CREATE TABLE [Invoice] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [inv_flat_auto_id] bigint NULL,
    [inv_bank_auto_id] bigint NULL,
    [inv_paydate] datetime NULL,
    [inv_remark] nvarchar(MAX) NULL
)
GO
CREATE TABLE [GLMaster] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [gl_enabled] int NULL,
    [gl_posted] int NULL,
    [gl_date] datetime NULL,
    [gl_flat_auto_id] bigint NULL
)
GO
CREATE TABLE [GLDetails] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [gd_gl_auto_id] bigint NULL,
    [gd_coa_auto_id] bigint NULL,
    [gd_dr] decimal(18,4) NULL,
    [gd_cr] decimal(18,4) NULL,
    [gd_remark] nvarchar(MAX) NULL
)
GO
CREATE TABLE [ListingsBank] (
    [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY,
    [lst_auto_id] bigint NULL,
    [lst_bank_account] nvarchar(255) NULL,
    [lst_coa_auto_id] bigint NULL,
    [lst_bank_remark] nvarchar(MAX) NULL,
    [lst_bank_balance] decimal(18,4) NULL
)
GO

-- The one administrator a first start needs (see README).
INSERT INTO [User] ([usr_login], [usr_password], [usr_name], [usr_admin], [usr_enabled], [usr_ip], [usr_isin])
VALUES ('admin', 'admin', '管理員', 1, 1, '', 0)
GO

-- The three account groups that the flat and car screens read by id (1 deposits, 2 rent,
-- 3 others; a 記錄 button each), their items, and the chart-of-accounts entries that the items
-- post to, since no screen maintains groups or items.
INSERT INTO [ChartOfAccount] ([coa_code], [coa_name], [coa_othername], [coa_kind], [coa_parent_auto_id], [coa_enabled], [coa_balance])
VALUES ('2100', '按金', 'Deposits', 2, -1, 1, 0)
GO
INSERT INTO [ChartOfAccount] ([coa_code], [coa_name], [coa_othername], [coa_kind], [coa_parent_auto_id], [coa_enabled], [coa_balance])
VALUES ('4100', '租金收入', 'Rent', 4, -1, 1, 0)
GO
INSERT INTO [ChartOfAccount] ([coa_code], [coa_name], [coa_othername], [coa_kind], [coa_parent_auto_id], [coa_enabled], [coa_balance])
VALUES ('4200', '管理費收入', 'Management fees', 4, -1, 1, 0)
GO
INSERT INTO [ChartOfAccount] ([coa_code], [coa_name], [coa_othername], [coa_kind], [coa_parent_auto_id], [coa_enabled], [coa_balance])
VALUES ('4300', '差餉收入', 'Rates', 4, -1, 1, 0)
GO
INSERT INTO [ChartOfAccount] ([coa_code], [coa_name], [coa_othername], [coa_kind], [coa_parent_auto_id], [coa_enabled], [coa_balance])
VALUES ('5100', '維修費', 'Repairs', 5, -1, 1, 0)
GO
INSERT INTO [AccountGroup] ([grp_name], [grp_code], [grp_accname]) VALUES ('按金項目', '2100', '按金')
GO
INSERT INTO [AccountGroup] ([grp_name], [grp_code], [grp_accname]) VALUES ('租金項目', '4100', '租金收入')
GO
INSERT INTO [AccountGroup] ([grp_name], [grp_code], [grp_accname]) VALUES ('其他項目', '4200', '其他收入')
GO
INSERT INTO [Account] ([acc_name], [acc_grp_auto_id], [acc_coa_auto_id]) VALUES ('按金', 1, 1)
GO
INSERT INTO [Account] ([acc_name], [acc_grp_auto_id], [acc_coa_auto_id]) VALUES ('租金', 2, 2)
GO
INSERT INTO [Account] ([acc_name], [acc_grp_auto_id], [acc_coa_auto_id]) VALUES ('管理費', 3, 3)
GO
INSERT INTO [Account] ([acc_name], [acc_grp_auto_id], [acc_coa_auto_id]) VALUES ('差餉', 3, 4)
GO
INSERT INTO [Account] ([acc_name], [acc_grp_auto_id], [acc_coa_auto_id]) VALUES ('維修費', 3, 5)
GO
