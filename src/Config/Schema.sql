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

INSERT INTO "stats_data" VALUES ('PMA.ProcessedWaferCount', true, 'Wafers processed in PMA', 0, 0, false, 0, false, 0) ON CONFLICT DO NOTHING;
INSERT INTO "stats_data" VALUES ('PMB.ProcessedWaferCount', true, 'Wafers processed in PMB', 0, 0, false, 0, false, 0) ON CONFLICT DO NOTHING;
