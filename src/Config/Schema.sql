-- The history tables that the UI reads through the RT's QueryData. The RT creates them at start.

CREATE TABLE IF NOT EXISTS "process_data" (
    "guid" text PRIMARY KEY,
    "wafer_data_guid" text,
    "process_in" text,
    "recipe_name" text,
    "process_status" text,
    "slot_id" integer,
    "lot_id" text,
    "process_begin_time" timestamp,
    "process_end_time" timestamp,
    "recipe_setting_time" text
);

CREATE TABLE IF NOT EXISTS "recipe_step_data" (
    "guid" text PRIMARY KEY,
    "process_data_guid" text,
    "step_number" integer,
    "step_name" text,
    "step_begin_time" timestamp,
    "step_end_time" timestamp,
    "step_time" real
);

CREATE TABLE IF NOT EXISTS "stats_data" (
    "name" text PRIMARY KEY,
    "is_visible" boolean,
    "description" text,
    "value" integer,
    "total" integer,
    "enable_warning" boolean,
    "warning_value" integer,
    "enable_alarm" boolean,
    "alarm_value" integer
);

-- The samples of a chamber are kept in one table a day, named "yyyyMMdd.<chamber>": "time" holds
-- the sample time in ticks, and each data item has a column named "<chamber>.<item>".

CREATE TABLE IF NOT EXISTS "lot_data" (
    "guid" text PRIMARY KEY,
    "name" text,
    "total_wafer_count" integer,
    "input_port" text,
    "start_time" timestamp,
    "end_time" timestamp
);

CREATE TABLE IF NOT EXISTS "wafer_data" (
    "guid" text PRIMARY KEY,
    "wafer_id" text,
    "lot_id" text,
    "sequence_name" text,
    "create_station" text,
    "create_slot" integer,
    "create_time" timestamp,
    "delete_time" timestamp
);

CREATE TABLE IF NOT EXISTS "lot_wafer_data" (
    "lot_data_guid" text,
    "wafer_data_guid" text
);

CREATE TABLE IF NOT EXISTS "wafer_move_history" (
    "wafer_data_guid" text,
    "arrive_time" timestamp,
    "station" text,
    "slot" integer
);

CREATE TABLE IF NOT EXISTS "step_fdc_data" (
    "process_data_guid" text,
    "create_time" timestamp,
    "step_number" integer,
    "parameter_name" text,
    "sample_count" integer,
    "setpoint" real,
    "min_value" real,
    "max_value" real,
    "std_value" real,
    "mean_value" real
);

CREATE TABLE IF NOT EXISTS "carrier_data" (
    "guid" text PRIMARY KEY,
    "carrier_id" text,
    "station" text,
    "load_time" timestamp,
    "unload_time" timestamp
);

-- Maintenance statistics of the RF generators and pumps.
CREATE TABLE IF NOT EXISTS "stats_rf_pump_data" (
    "name" text PRIMARY KEY,
    "description" text,
    "last_pm_time" timestamp,
    "from_last_pm" real,
    "total" real,
    "pm_interval" real,
    "enable_alarm" boolean
);

CREATE TABLE IF NOT EXISTS "event_data" (
    "id" integer,
    "occur_time" timestamp,
    "event_type" text,
    "level" text,
    "description" text,
    "explaination" text
);

CREATE TABLE IF NOT EXISTS "leak_check_data" (
    "id" text PRIMARY KEY,
    "module" text,
    "check_date" timestamp,
    "mode" text,
    "leak_check_time" integer,
    "begin_pressure" double precision,
    "end_pressure" double precision,
    "leak_rate" double precision,
    "status" text
);

-- Each MFC verification run of a chamber: one row a set point.
CREATE TABLE IF NOT EXISTS "mfc_verification_data" (
    "verification_guid" text,
    "module" text,
    "mfc_name" text,
    "create_time" timestamp,
    "setpoint" real,
    "calculate_value" real,
    "elapse_time" real,
    "deviation" real,
    "result" boolean,
    "pressure" real
);

INSERT INTO "stats_data" VALUES ('PMA.ProcessedWaferCount', true, 'Wafers processed in PMA', 0, 0, false, 0, false, 0) ON CONFLICT DO NOTHING;
INSERT INTO "stats_data" VALUES ('PMB.ProcessedWaferCount', true, 'Wafers processed in PMB', 0, 0, false, 0, false, 0) ON CONFLICT DO NOTHING;
INSERT INTO "stats_rf_pump_data" VALUES ('PMA.Rf', 'PMA source RF on time (h)', NULL, 0, 0, 2000, false) ON CONFLICT DO NOTHING;
INSERT INTO "stats_rf_pump_data" VALUES ('PMA.Pump', 'PMA dry pump run time (h)', NULL, 0, 0, 8000, false) ON CONFLICT DO NOTHING;
INSERT INTO "stats_rf_pump_data" VALUES ('PMB.Rf', 'PMB source RF on time (h)', NULL, 0, 0, 2000, false) ON CONFLICT DO NOTHING;
INSERT INTO "stats_rf_pump_data" VALUES ('PMB.Pump', 'PMB dry pump run time (h)', NULL, 0, 0, 8000, false) ON CONFLICT DO NOTHING;
