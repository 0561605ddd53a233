-- The tables that the contexts map. The contexts set no initializer, so a database must be
-- made from this file before any repository runs against it.
CREATE TABLE Tenants (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TenantId INTEGER NOT NULL,
    Name TEXT,
    CustomerId TEXT,
    Status INTEGER NOT NULL,
    CreatedBy TEXT,
    CreatedDate DATETIME NOT NULL,
    ModifiedBy TEXT,
    ModifiedDate DATETIME
);

CREATE TABLE CanvasUsers (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TenantId INTEGER NOT NULL,
    CanvasUsersId INTEGER NOT NULL,
    email TEXT,
    telreLiaUserSid TEXT,
    Status INTEGER NOT NULL,
    CreatedBy TEXT,
    CreatedDate DATETIME NOT NULL,
    ModifiedBy TEXT,
    ModifiedDate DATETIME
);

CREATE TABLE CanvasCourses (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TenantId INTEGER NOT NULL,
    CanvasCoursesId INTEGER NOT NULL,
    telreLiaSessionId TEXT,
    StartDate DATETIME NOT NULL,
    EndDate DATETIME NOT NULL,
    FinalGradeCutOffDate DATETIME NOT NULL,
    Status INTEGER NOT NULL,
    CreatedBy TEXT,
    CreatedDate DATETIME NOT NULL,
    ModifiedBy TEXT,
    ModifiedDate DATETIME
);

CREATE TABLE CanvasEnrollments (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TenantId INTEGER NOT NULL,
    CanvasCoursesId INTEGER NOT NULL,
    escWorksSessionId TEXT,
    FinalGradeCutOffDate DATETIME NOT NULL,
    Status INTEGER NOT NULL,
    CreatedBy TEXT,
    CreatedDate DATETIME NOT NULL,
    ModifiedBy TEXT,
    ModifiedDate DATETIME
);

CREATE TABLE CanvasGrades (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TenantId INTEGER NOT NULL,
    CanvasCoursesId INTEGER NOT NULL,
    Status INTEGER NOT NULL,
    CreatedBy TEXT,
    CreatedDate DATETIME NOT NULL,
    ModifiedBy TEXT,
    ModifiedDate DATETIME
);

CREATE TABLE CanvasSubAccounts (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TenantId INTEGER NOT NULL,
    escWorksDepartmentId INTEGER NOT NULL,
    Status INTEGER NOT NULL,
    CreatedBy TEXT,
    CreatedDate DATETIME NOT NULL,
    ModifiedBy TEXT,
    ModifiedDate DATETIME
);

CREATE TABLE CanvasActiveEnrollmentCourses (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TenantId INTEGER NOT NULL,
    CanvasCoursesId INTEGER NOT NULL,
    Status INTEGER NOT NULL,
    CreatedBy TEXT,
    CreatedDate DATETIME NOT NULL,
    ModifiedBy TEXT,
    ModifiedDate DATETIME
);

CREATE TABLE CanvasOAuth2Configurations (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TenantId INTEGER NOT NULL,
    customer_id TEXT,
    sub_domain TEXT,
    Status INTEGER NOT NULL,
    CreatedBy TEXT,
    CreatedDate DATETIME NOT NULL,
    ModifiedBy TEXT,
    ModifiedDate DATETIME
);

CREATE TABLE CanvasUserAccessTokenConfigurations (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TenantId INTEGER NOT NULL,
    CustomerId TEXT,
    CanvasUserId INTEGER NOT NULL,
    telreLiaUserSid TEXT,
    TenantSid TEXT,
    TenantName TEXT,
    access_token TEXT,
    refresh_token TEXT,
    token_type TEXT,
    expires_in INTEGER NOT NULL,
    last_refresh_time DATETIME NOT NULL,
    expires_in_time DATETIME NOT NULL,
    Status INTEGER NOT NULL,
    CreatedBy TEXT,
    CreatedDate DATETIME NOT NULL,
    ModifiedBy TEXT,
    ModifiedDate DATETIME
);

CREATE TABLE Logger (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TenantId INTEGER NOT NULL,
    LoggerGroupId INTEGER NOT NULL,
    LoggerTypeId INTEGER NOT NULL,
    Action TEXT,
    Source TEXT,
    Message TEXT,
    Status INTEGER NOT NULL,
    CreatedBy TEXT,
    CreatedDate DATETIME NOT NULL,
    ModifiedBy TEXT,
    ModifiedDate DATETIME
);
