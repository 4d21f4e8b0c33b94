-- MariaDB schema of the stored procedures that CommonData runs; loading it again keeps its data.

CREATE TABLE IF NOT EXISTS CustomDBRule (
    ElementName VARCHAR(128) NOT NULL PRIMARY KEY,
    Message VARCHAR(500) NOT NULL,
    MessageType VARCHAR(20) NOT NULL
);

CREATE TABLE IF NOT EXISTS UDFieldData (
    EntityName VARCHAR(128) NOT NULL,
    EntityId VARCHAR(64) NOT NULL,
    FieldName VARCHAR(128) NOT NULL,
    FieldValue VARCHAR(4000),
    PRIMARY KEY (EntityName, EntityId, FieldName)
);

CREATE TABLE IF NOT EXISTS ServiceTrackingInfo (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    TrackingXml LONGTEXT NOT NULL,
    RecordedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS NlogConfiguration (
    ComponentName VARCHAR(128) NOT NULL PRIMARY KEY,
    Configuration LONGTEXT NOT NULL
);

CREATE TABLE IF NOT EXISTS PerformanceLoggingSetting (
    Source VARCHAR(50) NOT NULL PRIMARY KEY,
    IsEnabled TINYINT NOT NULL
);

CREATE TABLE IF NOT EXISTS PerformanceInfo (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    Source VARCHAR(50) NOT NULL,
    PerformanceXml LONGTEXT NOT NULL,
    RecordedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

INSERT IGNORE INTO CustomDBRule VALUES
    ('Name', 'Name is required.', 'Error'),
    ('Email', 'Email should be given.', 'Warning');
INSERT IGNORE INTO NlogConfiguration VALUES
    ('Service', '<nlog><targets><target name="console" type="Console" /></targets><rules><logger name="*" minlevel="Info" writeTo="console" /></rules></nlog>');
INSERT IGNORE INTO PerformanceLoggingSetting VALUES ('Service', 1), ('Data', 0);

DELIMITER //

-- A rule is broken when the entity XML has no element of its name holding a value.
CREATE OR REPLACE PROCEDURE USP_PP_Validate_CustomDBRulesInfo(IN aXmlString LONGTEXT)
BEGIN
    SELECT Message, MessageType FROM CustomDBRule
    WHERE aXmlString NOT REGEXP CONCAT('<', ElementName, '>[^<]+</', ElementName, '>')
    ORDER BY ElementName;
END //

-- The criteria XML names the entity (EntityName); the entity XML gives its Id.
CREATE OR REPLACE PROCEDURE USP_CMN_GET_UDFIELDDATA(IN aUDFXmlString LONGTEXT, IN aXmlString LONGTEXT)
BEGIN
    SELECT FieldName, FieldValue FROM UDFieldData
    WHERE EntityName = ExtractValue(aUDFXmlString, '//EntityName')
      AND EntityId = ExtractValue(aXmlString, '/*/Id')
    ORDER BY FieldName;
END //

CREATE OR REPLACE PROCEDURE USP_TRK_SERVICETRACKINGINFO(IN aXmlString LONGTEXT)
BEGIN
    INSERT INTO ServiceTrackingInfo (TrackingXml) VALUES (aXmlString);
END //

CREATE OR REPLACE PROCEDURE USP_LOG_GetNlogConfiguration(IN componentName VARCHAR(128))
BEGIN
    SELECT c.Configuration FROM NlogConfiguration c WHERE c.ComponentName = componentName;
END //

CREATE OR REPLACE PROCEDURE USP_CMN_IsPerformanceLoggingEnabled(IN Source VARCHAR(50))
BEGIN
    SELECT s.IsEnabled FROM PerformanceLoggingSetting s WHERE s.Source = Source;
END //

CREATE OR REPLACE PROCEDURE USP_CMN_RECORD_PERFORMANCE_INFO(IN aXmlString LONGTEXT, IN Source VARCHAR(50))
BEGIN
    INSERT INTO PerformanceInfo (Source, PerformanceXml) VALUES (Source, aXmlString);
END //

DELIMITER ;
