-- Esquema de MariaDB (reemplazo de SQL Server; el servidor corre con sql_mode=MSSQL).
-- Base del proyecto (proyecto1) y base de configuracion (CFG). Solo siembra configuracion.

DROP DATABASE IF EXISTS CFG;
CREATE DATABASE CFG;
DROP DATABASE IF EXISTS proyecto1;
CREATE DATABASE proyecto1;

CREATE TABLE CFG.CatParametros (
    Parametro VARCHAR(100) PRIMARY KEY,
    Valor TEXT NOT NULL
);

INSERT INTO CFG.CatParametros (Parametro, Valor)
VALUES ('DATOS_FIMPE_ValidaINE', '{"versionJSON":"1.0","datosMAFI":{}}');

USE proyecto1;

CREATE TABLE PlugInManager (
    IdPlugIn INT PRIMARY KEY,
    AssemblyPath VARCHAR(500) NOT NULL,
    AssemblyName VARCHAR(200) NOT NULL,
    qualifiedName VARCHAR(300) NOT NULL,
    InitialMethod VARCHAR(100) NOT NULL,
    parametros TEXT NULL
);

CREATE TABLE Digife (
    Ocr VARCHAR(13) NOT NULL,
    Cic VARCHAR(9) NOT NULL,
    Nombre VARCHAR(100) NOT NULL,
    ApellidoPaterno VARCHAR(100) NOT NULL,
    ApellidoMaterno VARCHAR(100) NOT NULL,
    AnioRegistro VARCHAR(4) NOT NULL,
    AnioEmision VARCHAR(4) NOT NULL,
    NumeroEmision VARCHAR(2) NOT NULL,
    ClaveElector VARCHAR(18) NOT NULL,
    Curp VARCHAR(18) NOT NULL
);

CREATE TABLE BitacoraServicio (
    IdBitacora INT AUTO_INCREMENT PRIMARY KEY,
    IdProveedor INT NOT NULL,
    Respuesta VARCHAR(100) NULL,
    Peticion TEXT NULL,
    Descripcion VARCHAR(500) NULL,
    IdExpediente INT NULL,
    IdUsuario INT NULL,
    Referencia VARCHAR(50) NULL,
    Procesado INT NOT NULL,
    Fecha DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE FolioAutomatico (
    GrupoId INT NOT NULL,
    Folio INT NOT NULL,
    ExpId INT NOT NULL,
    Usuario VARCHAR(100) NULL,
    Proveedor VARCHAR(100) NULL,
    Fecha DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (GrupoId, Folio)
);

CREATE TABLE CodigoPostal (
    CodigoPostal VARCHAR(5) NOT NULL,
    Asentamiento VARCHAR(200) NOT NULL,
    Municipio VARCHAR(200) NOT NULL,
    Estado VARCHAR(100) NOT NULL,
    Ciudad VARCHAR(200) NULL
);

CREATE TABLE SaasSirh (
    Sirh VARCHAR(50) PRIMARY KEY,
    Nombre VARCHAR(200) NOT NULL
);

DELIMITER //

CREATE PROCEDURE CFG.Get_CatParametros(pParametro VARCHAR(100))
BEGIN
    SELECT Parametro, Valor FROM CFG.CatParametros WHERE Parametro = pParametro;
END //

CREATE PROCEDURE Get_PlugInManager()
BEGIN
    SELECT IdPlugIn, AssemblyPath, AssemblyName, qualifiedName, InitialMethod, parametros FROM PlugInManager;
END //

CREATE PROCEDURE Digife_exists(pOcr VARCHAR(13), pCic VARCHAR(9), pNombre VARCHAR(100), pApellidoPaterno VARCHAR(100),
    pApellidoMaterno VARCHAR(100), pAnioRegistro VARCHAR(4), pAnioEmision VARCHAR(4), pNumeroEmision VARCHAR(2),
    pClaveElector VARCHAR(18), pCurp VARCHAR(18), pConsentimiento INT)
BEGIN
    SELECT EXISTS (SELECT 1 FROM Digife
        WHERE Ocr = pOcr AND Cic = pCic AND Nombre = pNombre AND ApellidoPaterno = pApellidoPaterno
          AND ApellidoMaterno = pApellidoMaterno AND AnioRegistro = pAnioRegistro AND AnioEmision = pAnioEmision
          AND NumeroEmision = pNumeroEmision AND ClaveElector = pClaveElector AND Curp = pCurp) AS Existe;
END //

CREATE PROCEDURE BitacoraServicio_int(pIdProveedor INT, pRespuesta VARCHAR(100), pPeticion TEXT, pDescripcion VARCHAR(500),
    pIdExpediente INT, pIdUsuario INT, pReferencia VARCHAR(50), pProcesado INT)
BEGIN
    INSERT INTO BitacoraServicio (IdProveedor, Respuesta, Peticion, Descripcion, IdExpediente, IdUsuario, Referencia, Procesado)
    VALUES (pIdProveedor, pRespuesta, pPeticion, pDescripcion, pIdExpediente, pIdUsuario, pReferencia, pProcesado);
END //

CREATE PROCEDURE FolioAutomatico_ins(pExpId INT, pGrupoId INT, pUsuario VARCHAR(100), pProveedor VARCHAR(100))
BEGIN
    DECLARE vFolio INT;
    START TRANSACTION;
    SELECT COALESCE(MAX(Folio), 0) + 1 INTO vFolio FROM FolioAutomatico WHERE GrupoId = pGrupoId FOR UPDATE;
    INSERT INTO FolioAutomatico (GrupoId, Folio, ExpId, Usuario, Proveedor) VALUES (pGrupoId, vFolio, pExpId, pUsuario, pProveedor);
    COMMIT;
    SELECT vFolio AS Folio;
END //

CREATE PROCEDURE Sepomex_sel(pCodigoPostal VARCHAR(5))
BEGIN
    SELECT CodigoPostal, Asentamiento, Municipio, Estado, Ciudad FROM CodigoPostal WHERE CodigoPostal = pCodigoPostal;
END //

CREATE PROCEDURE SaasSirh_sel(pSirh VARCHAR(50))
BEGIN
    SELECT Sirh, Nombre FROM SaasSirh WHERE Sirh = pSirh;
END //

DELIMITER ;
