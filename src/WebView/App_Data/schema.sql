-- The WebView site's tables (PostgreSQL), loaded by the start; each read by DALUserProject or VellevanOrder.

-- The renderer XML of a project's share, one row a shared version.
CREATE TABLE IF NOT EXISTS share_renderer_xml (
    project_id varchar(32) NOT NULL,
    share_pk bigint NOT NULL,
    renderer_xml text NOT NULL,
    PRIMARY KEY (project_id, share_pk)
);

-- The renderer XML of a project as it is now, in the current format and in the old one.
CREATE TABLE IF NOT EXISTS project_renderer_xml (
    project_id varchar(32) PRIMARY KEY,
    renderer_xml text,
    old_renderer_xml text
);

-- The renderer XML of an order line; order_line '' holds the whole order's.
CREATE TABLE IF NOT EXISTS order_renderer_xml (
    order_number varchar(50) NOT NULL,
    order_line varchar(10) NOT NULL,
    renderer_xml text NOT NULL,
    PRIMARY KEY (order_number, order_line)
);

-- The project XML of a user project.
CREATE TABLE IF NOT EXISTS user_project (
    user_project_pk bigint PRIMARY KEY,
    project_xml text NOT NULL
);

-- The lines of an order, from 0, each with its user project.
CREATE TABLE IF NOT EXISTS order_item (
    order_number varchar(50) NOT NULL,
    order_line int NOT NULL,
    user_project_pk bigint NOT NULL,
    PRIMARY KEY (order_number, order_line)
);

-- A published project: its renderer XML and the S3 key that its pictures lie under.
CREATE TABLE IF NOT EXISTS published_project (
    user_project_published_pk bigint PRIMARY KEY,
    renderer_xml text NOT NULL,
    s3_key text NOT NULL
);

-- A page's height over its width, for each style.
CREATE TABLE IF NOT EXISTS style_aspect_ratio (
    style varchar(10) PRIMARY KEY,
    aspect_ratio double precision NOT NULL
);
