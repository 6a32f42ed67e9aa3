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

-- The samples of a chamber are kept in one table a day, named "yyyyMMdd.<chamber>": "time" holds
-- the sample time in ticks, and each data item has a column named "<chamber>.<item>".
